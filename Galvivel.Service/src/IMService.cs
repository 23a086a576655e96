/*
 * Holds one process-wide IMService: GetInstance takes a static lock and creates the object on its
 * first call, so every caller gets the same instance.
 */
namespace Galvivel.Service
{
    public class IMService
    {
        private static readonly object Locker = new object();

        private static IMService _uniqueInstance;
        NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        private IMService()
        {
        }

        public static IMService GetInstance()
        {
            lock (Locker)
            {
                if (_uniqueInstance == null)
                {
                    _uniqueInstance = new IMService();
                }
            }

            return _uniqueInstance;
        }
    }
}

/*
 * Keeps the app's local SQLite store in ConfigFiles/AppClient.db under the current directory. A
 * lock-guarded singleton creates the file and the appversion, userinfo and im_userSig tables once.
 * Every data method then opens its own short-lived connection through GetSqliteConnection, runs
 * Dapper queries or commands, and disposes the connection. Most methods catch exceptions, log them
 * through NLog and return an empty list, null or false instead of throwing. SaveUserSig lets
 * exceptions reach its caller. Saves use REPLACE or delete-then-insert, so each key keeps a single
 * row.
 */
using Galvivel.Common.Models;
using Galvivel.Common.Models.Login;
using Galvivel.Common.Utils;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using NLog;

namespace Galvivel.Service
{
    /// <summary>
    /// 数据访问（DAO）类
    /// </summary>
    public class DbService
    {
        /// <summary>
        /// Guards the lazy creation in GetInstance so two threads cannot both run the constructor.
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// Set on the first GetInstance call and kept for the life of the process; null until then.
        /// </summary>
        private static DbService _uniqueInstance;
        ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Private, so instances come only from GetInstance. A failure here is only logged, so
        /// GetInstance still returns an instance even when the file or tables were not set up.
        /// </summary>
        private DbService()
        {
            try
            {
                // Resolved against Environment.CurrentDirectory, so the location follows the
                // working directory at the time of the call; GetSqliteConnection builds the same
                // path, and the two must stay in step.
                string dbPath = Path.Combine(Environment.CurrentDirectory, "ConfigFiles", "AppClient.db");
                if (!System.IO.File.Exists(dbPath))
                {
                    // Creates an empty database file only when none exists, so an existing file
                    // and its data are kept.
                    SQLiteConnection.CreateFile(dbPath);
                }
                CreateGalvivelAppDb();
            }
            catch (Exception ex)
            {
                logger.Error(ex.StackTrace);
            }

        }

        /// <summary>
        /// Every statement uses CREATE TABLE IF NOT EXISTS, so running this on an existing database
        /// leaves tables and rows untouched, which is what lets both the constructor and
        /// EmptyDatabase call it.
        /// </summary>
        private void CreateGalvivelAppDb()
        {
            string sql = string.Empty;
            using (SQLiteConnection conn = GetSqliteConnection(true))
            {
                //应用版本相关信息表
                string tblAppVersion = "CREATE TABLE IF NOT EXISTS appversion (software_id text NOT NULL," +
                                       "  software_name TEXT," +
                                       "  app_package_name TEXT," +
                                       "  webapp_url TEXT," +
                                       "  zip_path TEXT," +
                                       "  version TEXT," +
                                       "  version_id text," +
                                       "  force_update integer," +
                                       "  file_hash_code TEXT," +
                                       "  using_online_url integer," +
                                       "  current_version integer," +
                                       "  local_path TEXT," +
                                       "  PRIMARY KEY (software_id));";

                //用户信息表
                string tblUserInfo = "CREATE TABLE IF NOT EXISTS userinfo("
                                   + "userName text not null,"
                                   + "password text,"
                                   + "  PRIMARY KEY (userName));";

                //IM签名表
                string tblUserSig = "CREATE TABLE IF NOT EXISTS im_userSig("
                                  + "id text not null,"
                                  + "userId text,"
                                  + "userSig text,"
                                  + "createTime integer,"
                                  + "userSigExpire integer,"
                                  + "  PRIMARY KEY (id));";

                List<string> sqls = new List<string>
                {
                    tblAppVersion,
                    tblUserInfo,
                    tblUserSig
                };

                SQLiteCommand cmd = new SQLiteCommand(conn);
                // The statements are joined into one command text; each ends in a semicolon, and
                // System.Data.SQLite runs them one after another in the single ExecuteNonQuery
                // below.
                foreach (string temp in sqls)
                {
                    sql += temp;
                }

                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// The null check runs inside the lock, so concurrent first calls create exactly one
        /// DbService and all callers share it.
        /// </summary>
        public static DbService GetInstance()
        {
            lock (Locker)
            {
                if (_uniqueInstance == null)
                {
                    _uniqueInstance = new DbService();
                }
            }

            return _uniqueInstance;
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void EmptyDatabase()
        {
            // Drops all three tables, which deletes every stored row, and then rebuilds empty ones
            // through CreateGalvivelAppDb; DROP TABLE IF EXISTS keeps it from failing when a table
            // is already gone.
            try
            {
                string sql = string.Empty;
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    List<string> sqls = new List<string>();
                    sqls.Add("DROP TABLE IF EXISTS appversion;");
                    sqls.Add("DROP TABLE IF EXISTS userinfo;");
                    sqls.Add("DROP TABLE IF EXISTS im_userSig;");

                    foreach (string temp in sqls)
                    {
                        sql += temp;
                    }

                    SQLiteCommand cmd = new SQLiteCommand(conn);
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                CreateGalvivelAppDb();
            }
            catch (Exception ex)
            {
                // The remote error code is the fixed prefix plus this code, so it is sent as
                // WINyfc0003000002; the exception message goes only to the local log.
                UploadErrorLog("000002", "CreateGalvivelAppDb", "");
                logger.Error(ex.Message);
            }

        }

        #region 数据库基本操作

        /// <summary>
        /// 获取sqlite数据库
        /// </summary>
        /// <param name="open">是否打开连接</param>
        /// <returns></returns>
        protected SQLiteConnection GetSqliteConnection(bool open = true)
        {
            try
            {
                string dbPath = Path.Combine(Environment.CurrentDirectory, "ConfigFiles", "AppClient.db");
                // Version=3 selects the SQLite 3 format in the System.Data.SQLite connection
                // string. Each call returns a new connection that the caller owns and must
                // dispose, as every caller here does with using.
                SQLiteConnection conn = new SQLiteConnection($@"Data Source={dbPath};Version=3;");
                // Callers that pass false get a closed connection and must open it themselves.
                if (open)
                {
                    conn.Open();
                }
                return conn;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                // Wraps the original as the inner exception, so a caller's catch that logs only
                // Message records the same text.
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region 应用程序

        /// <summary>
        /// 查询本地软件版本
        /// </summary>
        /// <returns></returns>
        internal List<UserUpdateSettingViewModel> QueryLocalVersions()
        {
            // Stays empty when the query fails, so apart from the log, a failure looks the same as
            // an empty table.
            List<UserUpdateSettingViewModel> models = new List<UserUpdateSettingViewModel>();
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    string sql = "select * from appversion";
                    // Dapper maps each column of select * to the model member with the same name
                    // and skips columns that have no matching member.
                    models = conn.Query<UserUpdateSettingViewModel>(sql).ToList();
                }
            }
            catch (Exception e)
            {

                logger.Error(e.Message);
            }
            return models;
        }

        /// <summary>
        /// 保存软件版本信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SaveVersion(UserUpdateSettingViewModel model)
        {
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    using (var tran = conn.BeginTransaction())
                    {
                        // REPLACE removes any existing row with the same software_id, the primary
                        // key, and inserts this one. current_version is not in the column list, so
                        // it is NULL in the new row. Saving software_id A twice leaves one row for
                        // A holding the second model's values.
                        string sql = @"replace into appversion(version_id,software_id,software_name,app_package_name,webapp_url ,zip_path,version,force_update,file_hash_code,using_online_url,local_path )
                        values(@version_id,@software_id,@software_name,@app_package_name,@webapp_url,@zip_path,@version,@force_update,@file_hash_code,@using_online_url,@local_path )";
                        // Dapper fills each @name parameter from the model member of the same
                        // name.
                        conn.Execute(sql, model, tran);
                        tran.Commit();
                    }
                }

            }
            catch (Exception e)
            {
                logger.Error(e.Message);
                return false;
            }
            // True only when the commit ran without an exception.
            return true;
        }

        /// <summary>
        /// 按照软件根Id查询本地版本
        /// </summary>
        /// <returns></returns>
        public List<UserUpdateSettingViewModel> QueryLocalVersionsBySoftwareId(string softwareId)
        {
            List<UserUpdateSettingViewModel> models = new List<UserUpdateSettingViewModel>();
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    // software_id is the primary key, so at most one row matches; version is a
                    // TEXT column, so the ordering compares strings.
                    string sql = "select * from appversion where software_id=@softwareId order by version desc limit 10";
                    Dapper.DynamicParameters param = new DynamicParameters();
                    param.Add("@softwareId", softwareId);
                    models = conn.Query<UserUpdateSettingViewModel>(sql, param).ToList();
                }
            }
            catch (Exception e)
            {

                logger.Error(e.Message);
            }
            return models;
        }

        /// <summary>
        /// 获取UserSig签名信息
        /// </summary>
        /// <returns></returns>
        public UserSigViewModel QueryUserSig()
        {
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    // Picks the newest signature by createTime; rows with equal createTime are
                    // ordered by rowid, so the one inserted last wins.
                    string sql = "select * from im_userSig order by createTime desc, rowid desc limit 1";
                    // Returns null when the table is empty, as the catch path below does too, so
                    // callers must check for null.
                    return conn.QueryFirstOrDefault<UserSigViewModel>(sql);
                }
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }
            return null;
        }

        /// <summary>
        /// 保存UserSig签名
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal bool SaveUserSig(UserSigViewModel model)
        {
            // There is no try/catch here: connection and SQL errors propagate to the caller,
            // unlike in the other save methods.
            using (SQLiteConnection conn = GetSqliteConnection(true))
            {
                using (var tran = conn.BeginTransaction())
                {
                    // REPLACE is keyed on id: saving an existing id overwrites that row, while a
                    // new id adds a row, and QueryUserSig then reads the one with the latest
                    // createTime.
                    string sql = @"replace into im_userSig(id,userId,userSig,createTime,userSigExpire)values(@id,@userId,@userSig,@createTime,@userSigExpire)";
                    conn.Execute(sql, model, tran);
                    tran.Commit();
                }
            }
            return true;
        }
        #endregion

        #region 用户信息相关

        /// <summary>
        /// 获取指定的登录用户信息
        /// </summary>
        /// <returns></returns>
        public LoginInput QueryLoginUser()
        {
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    string sql = "select userName,password from userinfo";
                    // QueryFirst throws when userinfo has no rows; the catch below turns that into
                    // a logged error and a null result.
                    LoginInput loginInput = conn.QueryFirst<LoginInput>(sql);
                    if (loginInput != null)
                    {
                        // SaveUserLogin stores the password DES-encrypted with the same key
                        // string; both calls must use matching keys, or decryption fails and this
                        // method returns null.
                        loginInput.password = EncriptUtil.DesDecrypt(loginInput.password, "changeme");
                    }
                    return loginInput;
                }
            }
            catch (Exception e)
            {

                logger.Error(e.Message);
            }
            return null;
        }

        /// <summary>
        /// 保存登录用户信息
        /// </summary>
        /// <returns></returns>
        public bool SaveUserLogin(LoginInput model)
        {
            try
            {
                using (SQLiteConnection conn = GetSqliteConnection(true))
                {
                    using (var tran = conn.BeginTransaction())
                    {
                        // Clears every stored user first, so the table holds at most one row; when
                        // rememberMe is false nothing is inserted, which removes the remembered
                        // login.
                        string sql = "delete from userinfo;";
                        conn.Execute(sql, model);
                        if (model.rememberMe)
                        {
                            // Only the encrypted form is written to the table; QueryLoginUser
                            // reverses it with DesDecrypt.
                            string password = EncriptUtil.DesEncrypt(model.password, "changeme");
                            sql = "insert into userinfo(userName,password)values(@userName,@password);";

                            Dapper.DynamicParameters param = new DynamicParameters();
                            param.Add("@userName", model.userName);
                            param.Add("@password", password);
                            conn.Execute(sql, param, tran);
                        }

                        tran.Commit();
                    }
                }
                // Reached only after the commit; any exception skips it and falls through to
                // return false.
                return true;
            }
            catch (Exception e)
            {

                logger.Error(e.Message);
            }
            return false;
        }
        #endregion

        #region 上传日常数据

        /// <summary>
        /// 发布错误日志
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        private void UploadErrorLog(string errorCode, string eventName, string parameters)
        {
            // Sends an error-level LogViewModel with a fixed message through
            // CommonService.UploadLog; errCode is the fixed prefix followed by errorCode, and
            // parameters goes into reqParam.
            CommonService.UploadLog(new LogViewModel()
            {
                errLevel = LogLevel.Error.ToString(),
                errMsg = "数据库操作出错",
                eventName = eventName,
                errCode = "WINyfc0003" + errorCode,
                reqParam = parameters
            });
        }
        #endregion

    }
}

/*
 * Stand-in for the IM SDK's native library imsdk.dll and its cloud, for running and testing
 * the project's IM code on this machine. It is not the SDK: it exports the functions that
 * TImSdk.NativeTIm and Galvivel.Service.ImApis declare, keeps the logged-in user,
 * conversations, the messages sent to each and the friends in memory, and runs every callback
 * before the call returns, handing back the caller's user data.
 * Return codes: 0; -1 before TIMInit; -2 when a call needs a logged-in user and none is;
 * -4 for an empty user id or sig (or another missing parameter); -5 for an unknown conversation.
 * Built by gcc into imsdk.dll (an ELF shared object under that name) by imsdk.targets.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define STANDIN_VERSION "1.0.0-standin"
#define ID_LEN 256
#define MAX_CONVS 256
#define MAX_FRIENDS 256

enum { OK = 0, ERR_SDKUNINIT = -1, ERR_NOTLOGIN = -2, ERR_PARAM = -4, ERR_CONV = -5 };
enum { CONV_EVENT_ADD = 0, CONV_EVENT_DEL = 1 };

typedef void (*CommCallback)(int32_t code, const char *desc, const char *json_params, const void *user_data);
typedef void (*JsonCallback)(const char *json, const void *user_data);
typedef void (*ConvEventCallback)(int conv_event, const char *json_conv_array, const void *user_data);
typedef void (*KickedOfflineCallback)(const void *user_data);

typedef struct { void *cb; const void *user_data; } Listener;

/* A growing text buffer. */
typedef struct { char *text; size_t len, cap; } Buf;

static void buf_add(Buf *b, const char *s)
{
    size_t n = strlen(s);
    if (b->len + n + 1 > b->cap)
    {
        b->cap = (b->len + n + 1) * 2;
        b->text = realloc(b->text, b->cap);
    }
    memcpy(b->text + b->len, s, n + 1);
    b->len += n;
}

/* Adds {"key":"id"} to the JSON array being built in b, which starts with "[". */
static void add_id_object(Buf *b, const char *key, const char *id)
{
    char item[2 * ID_LEN + 16];
    snprintf(item, sizeof item, "%s{\"%s\":\"%s\"}", b->len > 1 ? "," : "", key, id);
    buf_add(b, item);
}

static void buf_free(Buf *b)
{
    free(b->text);
    memset(b, 0, sizeof *b);
}

typedef struct { char id[ID_LEN]; int type; Buf msgs; int msg_count; } Conv;

static int inited;
static char user[ID_LEN];
static Conv convs[MAX_CONVS];
static int conv_count;
static char friends[MAX_FRIENDS][ID_LEN];
static int friend_count;
static Listener recv_new_msg, conv_event, kicked_offline, add_friend, delete_friend, other_listeners[9];

static int check(int need_login)
{
    if (!inited)
        return ERR_SDKUNINIT;
    if (need_login && !user[0])
        return ERR_NOTLOGIN;
    return OK;
}

static void answer(void *cb, int32_t code, const char *json, const void *user_data)
{
    if (cb)
        ((CommCallback)cb)(code, "", json ? json : "", user_data);
}

/* Answers 0 to a call that the stand-in only accepts; it needs a logged-in user. */
static int accept_call(void *cb, const void *user_data)
{
    int code = check(1);
    if (code == OK)
        answer(cb, OK, "", user_data);
    return code;
}

static void notify(Listener *l, const char *json)
{
    if (l->cb)
        ((JsonCallback)l->cb)(json, l->user_data);
}

/* Points at the value of "key" in a JSON text, or NULL. */
static const char *json_value(const char *json, const char *key)
{
    char pattern[ID_LEN + 2];
    snprintf(pattern, sizeof pattern, "\"%s\"", key);
    const char *p = json ? strstr(json, pattern) : NULL;
    if (!p)
        return NULL;
    p += strlen(pattern);
    while (*p == ' ' || *p == ':' || *p == '\t' || *p == '\r' || *p == '\n')
        p++;
    return p;
}

/* Copies the JSON string at p (just past its opening quote) into out; returns the end. */
static const char *read_string(const char *p, char *out, size_t size)
{
    size_t n = 0;
    while (*p && *p != '"')
    {
        if (*p == '\\' && p[1])
            p++;
        if (n + 1 < size)
            out[n++] = *p;
        p++;
    }
    out[n] = 0;
    return *p ? p + 1 : p;
}

static int json_string(const char *json, const char *key, char *out, size_t size)
{
    const char *p = json_value(json, key);
    if (!p || *p != '"')
        return 0;
    read_string(p + 1, out, size);
    return 1;
}

/* Calls each(item) for every string of the array under key. */
static void json_string_array(const char *json, const char *key, void (*each)(const char *, void *), void *arg)
{
    const char *p = json_value(json, key);
    if (!p || *p != '[')
        return;
    char item[ID_LEN];
    for (p++; *p && *p != ']'; )
    {
        if (*p == '"')
        {
            p = read_string(p + 1, item, sizeof item);
            each(item, arg);
        }
        else
            p++;
    }
}

static Conv *find_conv(const char *id, int type)
{
    for (int i = 0; i < conv_count; i++)
        if (convs[i].type == type && strcmp(convs[i].id, id) == 0)
            return &convs[i];
    return NULL;
}

static void conv_json(const Conv *c, Buf *out)
{
    char item[ID_LEN + 64];
    snprintf(item, sizeof item, "{\"conv_id\":\"%s\",\"conv_type\":%d}", c->id, c->type);
    buf_add(out, item);
}

static Conv *add_conv(const char *id, int type)
{
    Conv *c = find_conv(id, type);
    if (!c && conv_count < MAX_CONVS)
    {
        c = &convs[conv_count++];
        memset(c, 0, sizeof *c);
        snprintf(c->id, sizeof c->id, "%s", id);
        c->type = type;
    }
    return c;
}

static void fire_conv_event(int event, const Conv *c)
{
    if (!conv_event.cb)
        return;
    Buf json = {0};
    buf_add(&json, "[");
    conv_json(c, &json);
    buf_add(&json, "]");
    ((ConvEventCallback)conv_event.cb)(event, json.text, conv_event.user_data);
    buf_free(&json);
}

/* Initialisation, settings and version */

int TIMInit(uint64_t sdk_app_id, const char *json_sdk_config)
{
    (void)sdk_app_id;
    (void)json_sdk_config;
    inited = 1;
    return OK;
}

int TIMUninit(void)
{
    for (int i = 0; i < conv_count; i++)
        buf_free(&convs[i].msgs);
    conv_count = friend_count = 0;
    user[0] = 0;
    memset(&recv_new_msg, 0, sizeof recv_new_msg);
    memset(&conv_event, 0, sizeof conv_event);
    memset(&kicked_offline, 0, sizeof kicked_offline);
    memset(&add_friend, 0, sizeof add_friend);
    memset(&delete_friend, 0, sizeof delete_friend);
    inited = 0;
    return OK;
}

int TIMSetConfig(const char *json_config, void *cb, const void *user_data)
{
    answer(cb, OK, json_config, user_data);
    return OK;
}

/* The library keeps the string; the caller only reads it. */
const char *TIMGetSDKVersion(void)
{
    return STANDIN_VERSION;
}

/* Listeners */

void TIMAddRecvNewMsgCallback(void *cb, const void *user_data) { recv_new_msg = (Listener){cb, user_data}; }
void TIMSetConvEventCallback(void *cb, const void *user_data) { conv_event = (Listener){cb, user_data}; }
void TIMSetKickedOfflineCallback(void *cb, const void *user_data) { kicked_offline = (Listener){cb, user_data}; }
void TIMSetOnAddFriendCallback(void *cb, const void *user_data) { add_friend = (Listener){cb, user_data}; }
void TIMSetOnDeleteFriendCallback(void *cb, const void *user_data) { delete_friend = (Listener){cb, user_data}; }
/* Events that the stand-in never raises: the listener is only kept. */
void TIMSetMsgReadedReceiptCallback(void *cb, const void *user_data) { other_listeners[0] = (Listener){cb, user_data}; }
void TIMSetMsgRevokeCallback(void *cb, const void *user_data) { other_listeners[1] = (Listener){cb, user_data}; }
void TIMSetMsgElemUploadProgressCallback(void *cb, const void *user_data) { other_listeners[2] = (Listener){cb, user_data}; }
void TIMSetGroupTipsEventCallback(void *cb, const void *user_data) { other_listeners[3] = (Listener){cb, user_data}; }
void TIMSetNetworkStatusListenerCallback(void *cb, const void *user_data) { other_listeners[4] = (Listener){cb, user_data}; }
void TIMSetUserSigExpiredCallback(void *cb, const void *user_data) { other_listeners[5] = (Listener){cb, user_data}; }
void TIMSetUpdateFriendProfileCallback(void *cb, const void *user_data) { other_listeners[6] = (Listener){cb, user_data}; }
void TIMSetFriendAddRequestCallback(void *cb, const void *user_data) { other_listeners[7] = (Listener){cb, user_data}; }
void TIMSetMsgUpdateCallback(void *cb, const void *user_data) { other_listeners[8] = (Listener){cb, user_data}; }

/* Login */

int TIMLogin(const char *user_id, const char *user_sig, void *cb, const void *user_data)
{
    int code = check(0);
    if (code != OK)
        return code;
    if (!user_id || !*user_id || !user_sig || !*user_sig)
        return ERR_PARAM;
    if (user[0] && strcmp(user, user_id) != 0 && kicked_offline.cb)
        ((KickedOfflineCallback)kicked_offline.cb)(kicked_offline.user_data);
    snprintf(user, sizeof user, "%s", user_id);
    answer(cb, OK, "", user_data);
    return OK;
}

int TIMLogout(void *cb, const void *user_data)
{
    int code = check(0);
    if (code != OK)
        return code;
    user[0] = 0;
    answer(cb, OK, "", user_data);
    return OK;
}

/* Conversations */

int TIMConvCreate(const char *conv_id, int conv_type, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    if (!conv_id || !*conv_id)
        return ERR_PARAM;
    int is_new = find_conv(conv_id, conv_type) == NULL;
    Conv *c = add_conv(conv_id, conv_type);
    if (!c)
        return ERR_CONV;
    Buf json = {0};
    conv_json(c, &json);
    answer(cb, OK, json.text, user_data);
    buf_free(&json);
    if (is_new)
        fire_conv_event(CONV_EVENT_ADD, c);
    return OK;
}

int TIMConvGetConvList(void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    Buf json = {0};
    buf_add(&json, "[");
    for (int i = 0; i < conv_count; i++)
    {
        if (i)
            buf_add(&json, ",");
        conv_json(&convs[i], &json);
    }
    buf_add(&json, "]");
    answer(cb, OK, json.text, user_data);
    buf_free(&json);
    return OK;
}

int TIMConvDelete(const char *conv_id, int conv_type, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    Conv *c = conv_id ? find_conv(conv_id, conv_type) : NULL;
    if (!c)
        return ERR_CONV;
    Conv removed = *c;
    *c = convs[--conv_count];
    answer(cb, OK, "", user_data);
    fire_conv_event(CONV_EVENT_DEL, &removed);
    buf_free(&removed.msgs);
    return OK;
}

/* Messages */

int TIMMsgSendNewMsg(const char *conv_id, int conv_type, const char *json_msg, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    if (!conv_id || !*conv_id || !json_msg || !*json_msg)
        return ERR_PARAM;
    Conv *c = add_conv(conv_id, conv_type);
    if (!c)
        return ERR_CONV;
    if (c->msg_count++)
        buf_add(&c->msgs, ",");
    buf_add(&c->msgs, json_msg);
    answer(cb, OK, json_msg, user_data);
    if (conv_type == 1 && strcmp(conv_id, user) == 0)
    {
        Buf json = {0};
        buf_add(&json, "[");
        buf_add(&json, json_msg);
        buf_add(&json, "]");
        notify(&recv_new_msg, json.text);
        buf_free(&json);
    }
    return OK;
}

int TIMMsgGetMsgList(const char *conv_id, int conv_type, const char *json_get_msg_param, void *cb, const void *user_data)
{
    (void)json_get_msg_param;
    int code = check(1);
    if (code != OK)
        return code;
    Conv *c = conv_id ? find_conv(conv_id, conv_type) : NULL;
    if (!c)
        return ERR_CONV;
    Buf json = {0};
    buf_add(&json, "[");
    if (c->msgs.text)
        buf_add(&json, c->msgs.text);
    buf_add(&json, "]");
    answer(cb, OK, json.text, user_data);
    buf_free(&json);
    return OK;
}

int TIMMsgReportReaded(const char *conv_id, int conv_type, const char *json_msg, void *cb, const void *user_data)
{
    return accept_call(cb, user_data);
}

/* Copies the local file that the param's URL names (a path, or file:// and a path) to path. */
int TIMMsgDownloadElemToPath(const char *json_download_elem_param, const char *path, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    char url[4096];
    if (!path || !*path || !json_string(json_download_elem_param, "msg_download_elem_param_url", url, sizeof url))
        return ERR_PARAM;
    const char *source = strncmp(url, "file://", 7) == 0 ? url + 7 : url;
    FILE *in = fopen(source, "rb");
    FILE *out = in ? fopen(path, "wb") : NULL;
    if (!out)
    {
        if (in)
            fclose(in);
        answer(cb, ERR_PARAM, "", user_data);
        return OK;
    }
    char chunk[65536];
    size_t n;
    long total = 0;
    while ((n = fread(chunk, 1, sizeof chunk, in)) > 0)
    {
        fwrite(chunk, 1, n, out);
        total += (long)n;
    }
    fclose(in);
    fclose(out);
    char json[160];
    snprintf(json, sizeof json, "{\"msg_download_elem_result_current_size\":%ld,\"msg_download_elem_result_total_size\":%ld}", total, total);
    answer(cb, OK, json, user_data);
    return OK;
}

/* Friends */

static int find_friend(const char *id)
{
    for (int i = 0; i < friend_count; i++)
        if (strcmp(friends[i], id) == 0)
            return i;
    return -1;
}

static void remove_friend(const char *id, void *arg)
{
    (void)arg;
    int i = find_friend(id);
    if (i >= 0)
        memcpy(friends[i], friends[--friend_count], ID_LEN);
}

int TIMFriendshipAddFriend(const char *json_add_friend_param, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    char id[ID_LEN];
    if (!json_string(json_add_friend_param, "friendship_add_friend_param_identifier", id, sizeof id) || !*id)
        return ERR_PARAM;
    if (find_friend(id) < 0 && friend_count < MAX_FRIENDS)
        snprintf(friends[friend_count++], ID_LEN, "%s", id);
    char json[ID_LEN + 96];
    snprintf(json, sizeof json, "{\"friend_result_identifier\":\"%s\",\"friend_result_code\":0}", id);
    answer(cb, OK, json, user_data);
    snprintf(json, sizeof json, "[\"%s\"]", id);
    notify(&add_friend, json);
    return OK;
}

int TIMFriendshipGetFriendProfileList(void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    Buf json = {0};
    buf_add(&json, "[");
    for (int i = 0; i < friend_count; i++)
    {
        add_id_object(&json, "friend_profile_identifier", friends[i]);
    }
    buf_add(&json, "]");
    answer(cb, OK, json.text, user_data);
    buf_free(&json);
    return OK;
}

int TIMFriendshipDeleteFriend(const char *json_delete_friend_param, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    json_string_array(json_delete_friend_param, "friendship_delete_friend_param_identifier_array", remove_friend, NULL);
    answer(cb, OK, "", user_data);
    const char *ids = json_value(json_delete_friend_param, "friendship_delete_friend_param_identifier_array");
    if (ids && *ids == '[')
    {
        Buf json = {0};
        buf_add(&json, ids);
        *strchr(json.text, ']') = 0; /* the array alone, without what follows it */
        buf_add(&json, "]");
        notify(&delete_friend, json.text);
        buf_free(&json);
    }
    return OK;
}

int TIMFriendshipModifyFriendProfile(const char *json_modify_friend_info_param, void *cb, const void *user_data)
{
    return accept_call(cb, user_data);
}

int TIMFriendshipHandleFriendAddRequest(const char *json_handle_friend_add_param, void *cb, const void *user_data)
{
    return accept_call(cb, user_data);
}

int TIMFriendshipGetPendencyList(const char *json_get_pendency_list_param, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    const char *seq = json_value(json_get_pendency_list_param, "friendship_get_pendency_list_param_start_seq");
    char json[160];
    snprintf(json, sizeof json, "{\"pendency_page_start_time\":0,\"pendency_page_unread_num\":0,\"pendency_page_current_seq\":%ld,\"pendency_page_pendency_info_array\":[]}", seq ? strtol(seq, NULL, 10) : 0L);
    answer(cb, OK, json, user_data);
    return OK;
}

/* Profiles */

static void add_profile(const char *id, void *arg)
{
    add_id_object(arg, "user_profile_identifier", id);
}

int TIMProfileGetUserProfileList(const char *json_get_user_profile_list_param, void *cb, const void *user_data)
{
    int code = check(1);
    if (code != OK)
        return code;
    Buf json = {0};
    buf_add(&json, "[");
    json_string_array(json_get_user_profile_list_param, "identifier_array", add_profile, &json);
    buf_add(&json, "]");
    answer(cb, OK, json.text, user_data);
    buf_free(&json);
    return OK;
}

int TIMProfileModifySelfUserProfile(const char *json_modify_self_user_profile_param, void *cb, const void *user_data)
{
    return accept_call(cb, user_data);
}

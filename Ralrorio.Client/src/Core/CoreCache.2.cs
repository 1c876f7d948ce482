/*
 * Keeps one process-wide store of per-account data for the client: a dictionary of fields for each
 * account, the current account, the account rotation list, price units, passwords and a trade-lock
 * flag. Instance creates the single object lazily, and accounts come into being through
 * AddNewUser, either directly or from AddUserInfo and SetEntrustToken. CurrentUserInfo is not a
 * copy. It is the same dictionary object held in UserInfoList, so a field written for the current
 * account through AddUserInfo also shows up in CurrentUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralrorio.Base.Common;
using Ralrorio.Base.Constant;

namespace Ralrorio.Client.Core
{
    /// <summary>
    ///  客户端缓存
    /// </summary>
    internal class CoreCache
    {
        private static CoreCache _instance;
        private static readonly object Locked = new object();

        /// <summary>
        ///  每一个账户都对应了一个map。保存了该账户对应信息
        /// </summary>
        public Dictionary<string, object> UserInfoList { get; private set; }

        /// <summary>
        ///  当前使用的用户信息，引用对象，构造对象时已经使用了UserInfoList的对象，默认为RootUserInfo
        /// </summary>
        public Dictionary<string, string> CurrentUserInfo { get; private set; }

        /// <summary>
        ///  所有账户的集合，用来遍历账户
        /// </summary>
        public List<string> AccountList { get; private set; }

        /// <summary>
        ///  该map记录了定义的所有 价格单位信息
        /// </summary>
        public Dictionary<string,object> PriceUnitList { get; set;}

        /// <summary>
        ///  记录所有账户对应的账户密码
        /// </summary>
        public Dictionary<string, string> AccountPwdList { get; set; }

        /// <summary>
        /// 交易锁定
        /// </summary>
        public Boolean IsTradeLocked = false;

        /// <summary>
        /// Private, so Instance is the only way to get an object. CurrentUserInfo starts as a
        /// standalone empty dictionary that is linked to no account.
        /// </summary>
        private CoreCache()
        {
            CurrentUserInfo = new Dictionary<string, string>();
            UserInfoList = new Dictionary<string, object>();
            AccountList = new List<string>();
            PriceUnitList = new Dictionary<string, object>();
            AccountPwdList = new Dictionary<string, string>();
        }

        public static CoreCache Instance()
        {
            // Checked once without the lock to avoid locking after creation. It is checked again
            // inside the lock so that a caller that waited does not replace the object another
            // caller just made.
            if (null == _instance)
            {
                lock (Locked)
                {
                    if (null == _instance)
                        _instance = new CoreCache();
                }
            }
            return _instance;
        }

        /// <summary>
        ///  增加一个账户点记录
        /// </summary>
        public void AddNewUser(string account)
        {
            // Replaces any existing entry for the account with a fresh dictionary that holds only
            // the UserId field. A CurrentUserInfo that pointed at the old dictionary keeps
            // pointing at it.
            UserInfoList[account] = new Dictionary<string, string> { { CtpField.UserId, account } };
        }

        /// <summary>
        ///  在SaveUserInfo中调用，addUserInfo发生在连接加载成功的时候 
        /// </summary>
        /// <param name="account">发生改变的账户</param>
        /// <param name="field">字段</param>
        /// <param name="value">新的值</param>
        /// <param name="createIfNotExist">如果账户不存在，新建 / 抛出异常</param>
        public void AddUserInfo(string account, string field, string value, Boolean createIfNotExist = true)
        {
            // When createIfNotExist is false, an unknown account raises WfException instead of
            // being created.
            if (UserInfoList.ContainsKey(account) == false)
            {
                if (true == createIfNotExist)
                    AddNewUser(account);
                else
                    throw new WfException("账户:" + account + "不存在！请先调用AddNewUser新建该账户");
            }
            // 向UserInfo[account]（正式放置该账户信息的地方）增加这条Field - Value 
            var userInfo = (Dictionary<string, string>)UserInfoList[account];
            // The cast relies on every value being a Dictionary<string, string>, as AddNewUser
            // stores it. An existing field is overwritten, and if this is the current account,
            // CurrentUserInfo sees the change.
            userInfo[field] = value;
        }

        /// <summary>
        ///  在保存用户登陆信息接口中调用，初始化阶段，将账户对应的UserInfo指向UserInfoList[account];并且将字段集合给账户对应的字段
        /// </summary>
        /// <param name="dic">UserInfo信息</param>
        /// <param name="createIfNotExist">账户不存在则创建/抛出异常</param>
        public void AddUserInfo(Dictionary<string, string> dic, Boolean createIfNotExist = true)
        {
            // dic must carry CtpField.UserId. Without it, the indexer throws KeyNotFoundException
            // before anything changes.
            var userId = dic[CtpField.UserId];
            if (UserInfoList.ContainsKey(userId) == false)
            {
                if (true == createIfNotExist)
                    AddNewUser(userId);
                else
                    throw new WfException("账户:" + userId + "不存在！请先调用AddNewUser新建该账户");
            }

            // Makes this account current before copying, so loading a user's fields also switches
            // to that user. Stored fields that are absent from dic are kept.
            CurrentUserInfo = (Dictionary<string, string>)UserInfoList[userId];
            // 把这个账户对应的每个字段，加载到这个账户对应的UserInfo所对应的字段上
            dic.ToList().ForEach(pair => CurrentUserInfo[pair.Key] = pair.Value);
        }

        /// <summary>
        ///  通过设置当前用户信息切换账户的时候使用
        /// </summary>
        /// <param name="account">新账户</param>
        /// <returns>操作是否成功</returns>
        public bool SetCurUser(string account)
        {
            if (UserInfoList.ContainsKey(account) == false)
                return false;
            CurrentUserInfo = (Dictionary<string, string>)UserInfoList[account];
            
            return true;
        }

        /// <summary>
        ///  退出清除对象信息
        /// </summary>
        public void ClearUserInfo()
        {
            foreach (var item in UserInfoList.Values)
            {
                var dicUserInfo = (Dictionary<string, string>)item;
                // Each dictionary is emptied before the outer map is cleared. If CurrentUserInfo
                // references one of them, it ends up empty rather than keeping old fields.
                dicUserInfo.Clear();
            }
            UserInfoList.Clear();
        }

        /// <summary>
        ///  清除指定账户下的账户信息
        /// </summary>
        /// <param name="account">账户</param>
        public void ClearUserInfo(string account)
        {
            if (UserInfoList.ContainsKey(account) == false)
                return;
            var dicUserInfo = (Dictionary<string, string>)UserInfoList[account];
            // Emptied before removal for the same reason: CurrentUserInfo may still reference this
            // dictionary.
            dicUserInfo.Clear();
            UserInfoList.Remove(account);
        }

        /// <summary>
        ///  轮询下一个账户，使用账户列表中的账户信息
        /// </summary>
        /// <returns></returns>
        public string NextAccount()
        {
            for (var i = 0; i < AccountList.Count; i++)
            {
                // Matches on the current account's UserId. With AccountList [A, B, C] and C
                // current at i = 2, idx is (2 + 1) % 3 = 0, which gives A.
                if (CurrentUserInfo[CtpField.UserId] == AccountList[i])
                {
                    var idx = (i + 1) % AccountList.Count;
                    return AccountList[idx];
                }
            }
            // When the current account is not in the list, rotation restarts at the first entry.
            return AccountList[0];
        }

        /// <summary>
        /// 设置token
        /// </summary>
        /// <param name="dataset"></param>
        public void SetEntrustToken(WfDataSet dataset)
        {
            // Nothing is stored unless OtherInfos carries an EntrustToken entry.
            if (dataset.OtherInfos == null || !dataset.OtherInfos.ContainsKey("EntrustToken"))
                return;

            //登录接口取用户资金账号
            if (dataset.FuncNo == FunctionId.GetUserLogAnswer)
            {
                if (dataset.Value != null)
                {
                    // The login answer names the account by the UserId in its first row. Other
                    // responses use Token.UserToken as the account key, and in both cases the
                    // account is created if it does not exist yet.
                    var account = dataset.Value[0][CtpField.UserId];
                    AddUserInfo(account, "EntrustToken", dataset.OtherInfos["EntrustToken"].ToString(), true);
                }
            }
            else
                AddUserInfo(dataset.Token.UserToken, "EntrustToken", dataset.OtherInfos["EntrustToken"].ToString(), true);
        }
    }
}

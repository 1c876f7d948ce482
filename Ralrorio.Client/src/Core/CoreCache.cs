/*
 * Keeps one process-wide cache of per-account user field dictionaries, the company fund account
 * list, contract price units and account passwords, and tracks which account is current. Every
 * caller reaches it through Instance(). Each account's fields live in a string-to-string
 * dictionary stored as an object in UserInfoList. CurrentUserInfo is pointed at one of those
 * dictionaries, so writes through either are seen by both. Login results feed entrust tokens in
 * through SetEntrustToken, and NextAccount and CreatOrResetTradeWindows act on whichever account
 * is current.
 */
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.Core
{
    internal class CoreCache
    {
        private static CoreCache _instance;
        /// <summary>
        /// Guards the first creation of _instance in Instance().
        /// </summary>
        private static readonly object Locked = new object();

        public bool IsTradeLocked;

        /// <summary>
        /// Private, so Instance() is the only way to get an object; CurrentUserInfo starts as an
        /// empty dictionary that belongs to no account.
        /// </summary>
        private CoreCache()
        {
            CurrentUserInfo = new Dictionary<string, string>();
            UserInfoList = new Dictionary<string, object>();
            AccountList = new List<string>();
            PriceUnitList = new Dictionary<string, object>();
            AccountPwdList = new Dictionary<string, string>();
        }


        #region 成员

        /// <summary>
        /// 登录到主控系统后,当前用户信息
        /// </summary>
		public Dictionary<string, string> CurrentUserInfo
        {
			get;
			private set;
        }

        /// <summary>
        /// 登录交易前台的用户账户列表
        /// </summary>
		public Dictionary<string, object> UserInfoList
        {
			get;
			private set;
        }

        /// <summary>
        /// 交易账户的公司资金账号列表，同一登录账户,用选择列表切换账户交易账户
        /// </summary>
		public List<string> AccountList
        {
			get;
			private set;
        }

        /// <summary>
        /// 缓存合约的单位
        /// </summary>
		public Dictionary<string, object> PriceUnitList
        {
			get;
			set;
		}

        /// <summary>
        /// 缓存登陆交易账户的密码
        /// </summary>
		public Dictionary<string, string> AccountPwdList
        {
			get;
			set;
        }
        #endregion


        public static CoreCache Instance()
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both passed the outer test from creating two
            // instances.
            if (_instance == null)
            {
                lock (Locked)
                {
                    if (_instance == null)
                    {
                        _instance = new CoreCache();
                    }
                }
            }

            return _instance;
        }


        public void AddNewUser(string account)
        {
            // Replaces any existing entry for the account with a fresh dictionary holding only the
            // account field; if CurrentUserInfo pointed at the old entry, it keeps pointing at the
            // old one.
            UserInfoList[account] = new Dictionary<string, string>() { { FieldConstant.Account, account } };
        }


        /// <summary>
        /// Values are stored as object and cast back here, so an entry must be a
        /// Dictionary&lt;string, string&gt; such as AddNewUser creates, or the cast throws.
        /// </summary>
        public void AddUserInfo(string account, string field, string value, bool createIfNotExist = true)
        {
            if (!UserInfoList.ContainsKey(account))
            {
                if (createIfNotExist)
                {
                    AddNewUser(account);
                }
                else
                {
                    throw new Ralrorio.Base.Common.WfException("用户信息列表中不存在账户:" + account + "的用户信息");
                }
            }

            ((Dictionary<string, string>)UserInfoList[account])[field] = value;
        }


        public void AddUserInfo(Dictionary<string, string> dic, bool createIfNotExist = true)
        {
            // The dictionary must carry the account field; without it the indexer throws
            // KeyNotFoundException.
            string account = dic[FieldConstant.Account];

            if (!UserInfoList.ContainsKey(account))
            {
                if (createIfNotExist)
                {
                    AddNewUser(account);
                }
                else
                {
                    throw new Ralrorio.Base.Common.WfException("用户信息列表中不存在账户:" + account + "的用户信息");
                }
            }

            // Makes the account current before copying, so every pair in dic is written into both
            // the cached entry and CurrentUserInfo.
            CurrentUserInfo = (Dictionary<string, string>)UserInfoList[account];

            dic.ToList().ForEach(pair => CurrentUserInfo[pair.Key] = pair.Value);
        }

        public bool SetCurUser(string account)
        {
            if (!UserInfoList.ContainsKey(account))
            {
                return false;
            }

            CurrentUserInfo = (Dictionary<string, string>)UserInfoList[account];

            return true;
        }

        public void ClearUserInfo()
        {
            // Each inner dictionary is emptied before removal, so a CurrentUserInfo that points at
            // one of them is emptied too.
            foreach (object dic in UserInfoList.Values)
            {
                ((Dictionary<string, string>)dic).Clear();
            }

            UserInfoList.Clear();
        }

        /// <summary>
        /// 清除用户
        /// </summary>
        public void ClearUserInfo(string account)
        {
            if (UserInfoList.ContainsKey(account))
            {
                ((Dictionary<string, string>)UserInfoList[account]).Clear();
                UserInfoList.Remove(account);
            }
        }

        /// <summary>
        /// 切换下一个账户
        /// </summary>
        public string NextAccount()
        {
            // Finds the current account and wraps to the next one; with [A, B, C] and current C, i
            // is 2, next is (2 + 1) % 3 = 0, which returns A.
            for (int i = 0; i < AccountList.Count; i++)
            {
                if (CurrentUserInfo[FieldConstant.Account] == AccountList[i])
                {
                    int next = (i + 1) % AccountList.Count;
                    return AccountList[next];
                }
            }

            // Reached when the current account is not in the list; an empty list throws here.
            return AccountList[0];
        }

        /// <summary>
        /// 登录后建立当前账户的交易窗口，已有时切换到它
        /// </summary>
        public void CreatOrResetTradeWindows()
        {
            // Requires the current user to have an account field; the message carries that account
            // as its argument.
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.AddTradeContainer, CurrentUserInfo[FieldConstant.Account]));
        }

        /// <summary>
        /// 缓存登陆交易账户的交易Token
        /// </summary>
        public void SetEntrustToken(Ralrorio.Base.Common.WfDataSet dataset)
        {
            // Does nothing unless OtherInfos exists and contains the entrust token.
            if (!(dataset.OtherInfos == null ||
                 false == dataset.OtherInfos.ContainsKey(FieldConstant.Entrust_Token)))
            {
                if (dataset.FuncNo == FuncConstant.FUNC_USER_LOGIN)
                {
                    if (dataset.Value != null)
                    {
                        // For a login result, the account comes from the first row of Value.
                        string account = dataset.Value[0][FieldConstant.Account];
                        AddUserInfo(account, FieldConstant.Entrust_Token, dataset.OtherInfos[FieldConstant.Entrust_Token].ToString());
                    }
                }
                else
                {
                    // For any other function, UserToken is used as the account key, and a missing
                    // entry is created by default.
                    AddUserInfo(dataset.Token.UserToken, FieldConstant.Entrust_Token, dataset.OtherInfos[FieldConstant.Entrust_Token].ToString());
                }
            }
        }
    }
}

using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// ModifyBankAcctNoHx.xaml 的交互逻辑：华夏支付通道修改银行账号
    /// </summary>
    public partial class ModifyBankAcctNoHx : FXWindow
    {
        public ModifyBankAcctNoHx()
        {
            InitializeComponent();
            //绑定回调函数
            ViewModelModifyBankAcctNoHx.OnProcessError += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.ERROR_INFO), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                    });
                }
            };

            ViewModelModifyBankAcctNoHx.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    });
                }
            };

            // 成功后刷新签约信息再关闭
            ViewModelModifyBankAcctNoHx.OnProcessFinish += delegate(string[] values)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(CoreResource.INFO_PROCESSFINISH, CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                    this.Close();
                });
            };
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bankChannel"></param>
        /// <param name="mobileTel"></param>
        public void Init(string bankChannel, string mobileTel)
        {
            this.ViewModelModifyBankAcctNoHx.BankChannel = bankChannel;
            this.ViewModelModifyBankAcctNoHx.MobileTel = mobileTel;
        }
    }
}

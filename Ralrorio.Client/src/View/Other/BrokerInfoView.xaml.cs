/*
 * Shows the client's broker name, broker phone and branch name. Each time the view becomes visible
 * it sends a broker query, and the answer arrives through the ResQueryClientBroker override, which
 * copies the first result row into the three text fields.
 */
using System.Windows.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// BrokerInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class BrokerInfoView : CommonQuoteView
    {
        public BrokerInfoView()
        {
            InitializeComponent();

            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    CoreComm.Instance().ReqQueryClientBroker("");
                }
            };
        }


        public override void ResQueryClientBroker(WfDataSet dataset)
        {
            base.ResQueryClientBroker(dataset);
            // A nonzero return code leaves the fields showing whatever they held before, and so
            // does a null or empty row list.
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    if (dataset.Value != null && dataset.Value.Count > 0)
                    {
                        textBrokerName.Text = dataset.Value[0]["broker_name"];
                        textBrokerPhone.Text = dataset.Value[0]["broker_phone"];
                        textBranchName.Text = dataset.Value[0]["branch_name"];
                    }
                }, dataset);
            }
        }
    }
}

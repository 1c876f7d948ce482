/*
 * A modal dialog that shows a crowd-funding item's code and name, preselects its current rights
 * way, and on OK sends a rights-way set request carrying the identifier it was given. Init must be
 * called before the dialog is shown, since it supplies every value the request uses.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression.Controls;
using System.Windows;
using System.Windows.Controls;


namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// CfSetView.xaml 的交互逻辑
    /// </summary>
    public partial class CfSetView
    {

        string Identifier { get; set; }

        string CfCode { get; set; }

        string CfName { get; set; }

        string CfRightWay { get; set; }


        public CfSetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the values used later by ButtonOK_OnClick and fills the text blocks and radio
        /// buttons.
        /// </summary>
        public void Init(string identifier, string code, string name, string way)
        {
            this.Identifier = identifier;
            this.CfCode = code;
            this.CfName = name;
            this.CfRightWay = way;
            this.CfCodeTextBlcok.Text = code;
            this.CfNameTextBlock.Text = name;
            this.SetRightWay();
        }

        private void SetRightWay()
        {
            // A way that matches neither constant leaves both radio buttons unchecked.
            if (this.CfRightWay == CommonHelper.FixIncome)
            {
                RightWayFixIncome.IsChecked = true;
            }
            else if (this.CfRightWay == CommonHelper.Divide)
            {
                RightWayDivide.IsChecked = true;
            }
        }

        /// <summary>
        /// Keeps CfRightWay in step with the chosen radio button; any other sender is ignored.
        /// </summary>
        private void RightWay_OnChecked(object sender, RoutedEventArgs e)
        {
            if (sender == this.RightWayFixIncome)
            {
                this.CfRightWay = CommonHelper.FixIncome;
            }
            else if (sender == this.RightWayDivide)
            {
                this.CfRightWay = CommonHelper.Divide;
            }
        }

        private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
        {
            // If no radio button changes, the way passed to Init is sent back unchanged; the
            // dialog closes without waiting for a reply.
            CoreComm.Instance().ReqCfRightWaySet(this.CfCode, this.CfRightWay, null, this.Identifier);
            this.Close();
        }

      
    }
}

/*
 * Code-behind for the reset-password view; the constructor only loads its XAML, with no logic of
 * its own.
 */
using System.Runtime.CompilerServices;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.View.Log
{
    /// <summary>
    /// ResetPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class ResetPwdView
    { 
        public ResetPwdView()
        {

            InitializeComponent();
        

        }

     
    }
}

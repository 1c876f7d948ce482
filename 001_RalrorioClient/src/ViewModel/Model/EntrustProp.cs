namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 委托属性
    /// </summary>
    public class EntrustProp
    {
        #region 属性
        private string _name;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _value;
        /// <summary>
        /// 显示值
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion
    }
}

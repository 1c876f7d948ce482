/*
 * Pairs a display name with a string code for an order type, and defines the codes for limit and
 * market orders as constants for callers to compare against.
 */
namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 委托属性
    /// </summary>
    public class EntrustProp
    {
        /// <summary>限价委托</summary>
        public const string LIMITED = "0";

        /// <summary>市价：立即成交否则撤销</summary>
        public const string MARKETINSTANT = "3";

        /// <summary>市价：全部成交否则撤销</summary>
        public const string MARKETREVOKE = "2";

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

        /// <summary>
        /// Callers would normally store one of the code constants above here, but the setter
        /// accepts any string, including null, without checking it.
        /// </summary>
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

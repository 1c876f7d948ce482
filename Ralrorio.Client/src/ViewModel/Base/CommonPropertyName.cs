namespace Ralrorio.Client.ViewModel.Base
{
    /// <summary>
    /// 视图模型的属性名（属性变更通知用）
    /// </summary>
    public static class CommonPropertyName
    {
        public const string STOCK_CODE = "StockCode";

        public const string PRODUCT_CODE = "ProductCode";

        public const string ADDRESS_1 = "Address";

        public const string POSTCODE = "PostCode";

        public const string CONTACT_PERSON = "Contact";

        public const string TELEPHONE2 = "Telephone";

        public const string MORE_BTN_TEXT = "MoreBtnText";

        public const string SEARCH_CODE = "SearchCode";

        public const string SEARCH_PRODUCT_CODE = "SearchProductCode";

        public const string SEARCH_PRODUCT_NAME = "SearchProductName";

        public const string IS_ENABLE_BTN = "IsEnableBtn";
    }
}

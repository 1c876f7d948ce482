/*
 * Holds the string keys for reading sale response fields and the application status values. Each
 * constant's value is its own name, so the response must use exactly these literals. Renaming a
 * constant must leave its string unchanged, or lookups stop matching.
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 发售应答的字段名与申购状态的取值（名即值）
    /// </summary>
    public static class OriginalSaleProtocol
    {
        /// <summary>
        /// Every key starts with PROT_, and all but PROT_ZDGM_WT start with PROT_KX_.
        /// </summary>
        public const string PROT_KX_ID = "PROT_KX_ID";
        public const string PROT_KX_WTMRZQDM = "PROT_KX_WTMRZQDM";
        public const string PROT_KX_ZQDMMC = "PROT_KX_ZQDMMC";
        public const string PROT_ZDGM_WT = "PROT_ZDGM_WT";
        public const string PROT_KX_FXSL = "PROT_KX_FXSL";
        public const string PROT_KX_FXJ = "PROT_KX_FXJ";
        public const string PROT_KX_SXFL = "PROT_KX_SXFL";
        public const string PROT_KX_SGSLS = "PROT_KX_SGSLS";
        public const string PROT_KX_SGJES = "PROT_KX_SGJES";
        public const string PROT_KX_SGSXFS = "PROT_KX_SGSXFS";
        public const string PROT_KX_ZQSLS = "PROT_KX_ZQSLS";
        public const string PROT_KX_ZQJES = "PROT_KX_ZQJES";
        public const string PROT_KX_ZQSXFS = "PROT_KX_ZQSXFS";
        public const string PROT_KX_SGKSRQ = "PROT_KX_SGKSRQ";
        public const string PROT_KX_SGZZR = "PROT_KX_SGZZR";
        public const string PROT_KX_MZRQ = "PROT_KX_MZRQ";
        public const string PROT_KX_JTRQ = "PROT_KX_JTRQ";
        public const string PROT_KX_JSRQ = "PROT_KX_JSRQ";
        public const string PROT_KX_SGSL = "PROT_KX_SGSL";
        public const string PROT_KX_SGJE = "PROT_KX_SGJE";
        public const string PROT_KX_SGSXF = "PROT_KX_SGSXF";
        /// <summary>
        /// The five PROT_VALUE_KX_SGZT_* constants below carry this key's name inside their own.
        /// They are full literal strings, not short codes, so a matching value must equal the whole
        /// name.
        /// </summary>
        public const string PROT_KX_SGZT = "PROT_KX_SGZT";
        public const string PROT_KX_SGRQ = "PROT_KX_SGRQ";

        /// <summary>待申购</summary>
        public const string PROT_VALUE_KX_SGZT_DAISHENGOU = "PROT_VALUE_KX_SGZT_DAISHENGOU";

        /// <summary>待配号</summary>
        public const string PROT_VALUE_KX_SGZT_DAIBO = "PROT_VALUE_KX_SGZT_DAIBO";

        /// <summary>申购成功</summary>
        public const string PROT_VALUE_KX_SGZT_SHENGOU_CHENGGONG = "PROT_VALUE_KX_SGZT_SHENGOU_CHENGGONG";

        /// <summary>待缴款</summary>
        public const string PROT_VALUE_KX_SGZT_DAIJIAOKUAN = "PROT_VALUE_KX_SGZT_DAIJIAOKUAN";

        /// <summary>已缴款</summary>
        public const string PROT_VALUE_KX_SGZT_YIJIAOKUAN = "PROT_VALUE_KX_SGZT_YIJIAOKUAN";
    }
}

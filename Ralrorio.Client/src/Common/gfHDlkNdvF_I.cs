using System;
using System.CodeDom.Compiler;
using System.Security.Cryptography;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;


namespace Ralrorio.Client.Common
{
    using System;
    using Ralrorio.Base.Common;
    
    
    /// <summary>
    /// 委托发起类型 	
    /// </summary>
    public enum EnumEntrustBs
    {
        
        /// <summary>
        /// 采购
        /// </summary>
        [NameValuePairAttribute(Name="采购", Value="1")]
        Buy,
        
        /// <summary>
        /// 转让
        /// </summary>
        [NameValuePairAttribute(Name="转让", Value="2")]
        Sell,
    }
    
    /// <summary>
    /// 提货方式
    /// </summary>
    public enum EnumPickUpWay
    {
        
        /// <summary>
        /// 快递配送
        /// </summary>
        [NameValuePairAttribute(Name="快递配送", Value="EXP")]
        Post,
        
        /// <summary>
        /// 自提
        /// </summary>
        [NameValuePairAttribute(Name="自提", Value="SELF")]
        Self,
    }
    
    /// <summary>
    /// 开放类型
    /// </summary>
    public enum EnumPeriodDayType
    {
        
        /// <summary>
        /// 自然日
        /// </summary>
        [NameValuePairAttribute(Name="自然日", Value="natural")]
        Natural,
        
        /// <summary>
        /// 交易日
        /// </summary>
        [NameValuePairAttribute(Name="交易日", Value="trade")]
        Trade,
    }
    
    /// <summary>
    /// 发行状态
    /// </summary>
    public enum EnumStockStatus
    {
        
        /// <summary>
        /// 正常
        /// </summary>
        [NameValuePairAttribute(Name="正常", Value="NORMAL")]
        Normal,
        
        /// <summary>
        /// 停止交易
        /// </summary>
        [NameValuePairAttribute(Name="停止交易", Value="PAUSE")]
        Pause,
        
        /// <summary>
        /// 退出平台
        /// </summary>
        [NameValuePairAttribute(Name="退出平台", Value="DELIST")]
        Delist,
        
        /// <summary>
        /// 准备预售
        /// </summary>
        [NameValuePairAttribute(Name="准备预售", Value="FORMKT")]
        Formkt,
        
        /// <summary>
        /// 预售中
        /// </summary>
        [NameValuePairAttribute(Name="预售中", Value="PREODR")]
        Preodr,
        
        /// <summary>
        /// 预售完成
        /// </summary>
        [NameValuePairAttribute(Name="预售完成", Value="PODROV")]
        Podrov,
    }
    
    /// <summary>
    /// 定向发售来源
    /// </summary>
    public enum EnumTgtslSource
    {
        
        /// <summary>
        /// 提货
        /// </summary>
        [NameValuePairAttribute(Name="提货", Value="STA")]
        STA,
        
        /// <summary>
        /// 活动
        /// </summary>
        [NameValuePairAttribute(Name="活动", Value="ACT")]
        ACT,
        
        /// <summary>
        /// 其他
        /// </summary>
        [NameValuePairAttribute(Name="其他", Value="OTH")]
        OTH,
    }
    
    /// <summary>
    /// 定向发售状态
    /// </summary>
    public enum EnumTgtslStatus
    {
        
        /// <summary>
        /// 配售中
        /// </summary>
        [NameValuePairAttribute(Name="配售中", Value="SL")]
        SL,
        
        /// <summary>
        /// 部分成交
        /// </summary>
        [NameValuePairAttribute(Name="部分成交", Value="PD")]
        PD,
        
        /// <summary>
        /// 已成交
        /// </summary>
        [NameValuePairAttribute(Name="已成交", Value="DL")]
        DL,
        
        /// <summary>
        /// 已过期
        /// </summary>
        [NameValuePairAttribute(Name="已过期", Value="EP")]
        EP,
        
        /// <summary>
        /// 已作废
        /// </summary>
        [NameValuePairAttribute(Name="已作废", Value="WD")]
        WD,
    }
    
    /// <summary>
    /// 终端类型
    /// </summary>
    public enum EnumTerminalType
    {
        
        /// <summary>
        /// Android
        /// </summary>
        [NameValuePairAttribute(Name="Android", Value="1")]
        Android,

        /// <summary>
        /// IPhone
        /// </summary>
        [NameValuePairAttribute(Name="iPhone", Value="2")]
        iPhone,
        
        /// <summary>
        /// IPad
        /// </summary>
        [NameValuePairAttribute(Name="iPad", Value="4")]
        iPad,
        
        /// <summary>
        /// PC
        /// </summary>
        [NameValuePairAttribute(Name="PC", Value="8")]
        PC,

        /// <summary>
        /// WEB
        /// </summary>
        [NameValuePairAttribute(Name="WEB", Value="16")]
        Web,

        /// <summary>
        /// WX_PUB
        /// </summary>
        [NameValuePairAttribute(Name="微信公众", Value="32")]
        WxPub,

        /// <summary>
        /// WX_APP
        /// </summary>
        [NameValuePairAttribute(Name="小程序", Value="64")]
        WxApp,

    }
    
    /// <summary>
    /// 第三方支付的方式
    /// </summary>
    public enum EnumThirdPayMode
    {
        
        /// <summary>
        /// 快捷
        /// </summary>
        [NameValuePairAttribute(Name="快捷", Value="QK")]
        QK,
        
        /// <summary>
        /// 网银
        /// </summary>
        [NameValuePairAttribute(Name="网银", Value="WB")]
        WB,
    }
    
    /// <summary>
    /// 银行开户输入业务类型
    /// </summary>
    public enum EnumElrabexBankBizType
    {
        
        /// <summary>
        /// 签约
        /// </summary>
        [NameValuePairAttribute(Name="签约", Value="0")]
        Sign,
        
        /// <summary>
        /// 出入金
        /// </summary>
        [NameValuePairAttribute(Name="出入金", Value="1")]
        CanshInOut,
        
        /// <summary>
        /// 变更结算账号或客户信息
        /// </summary>
        [NameValuePairAttribute(Name="变更结算账号或客户信息", Value="2")]
        ChangeAccountOrCustomerInfo,
    }
    
    /// <summary>
    /// 银行代码
    /// </summary>
    public enum EnumBank
    {
        
        /// <summary>
        /// 建设银行
        /// </summary>
        [NameValuePairAttribute(Name="建设银行", Value="ccb")]
        CCB,
        
        /// <summary>
        /// 工商银行
        /// </summary>
        [NameValuePairAttribute(Name="工商银行", Value="icbc")]
        ICBC,
        
        /// <summary>
        /// 民生银行
        /// </summary>
        [NameValuePairAttribute(Name="民生银行", Value="cmbc")]
        CMBC,
        
        /// <summary>
        /// 浙商银行
        /// </summary>
        [NameValuePairAttribute(Name="浙商银行", Value="elrabex")]
        ELRABEX,
        
        /// <summary>
        /// 光大银行
        /// </summary>
        [NameValuePairAttribute(Name="光大银行", Value="ceb")]
        CEB,
        
        /// <summary>
        /// 环迅支付
        /// </summary>
        [NameValuePairAttribute(Name="环迅支付", Value="hxpay")]
        HXPAY,
    }
    
    /// <summary>
    /// 银行账户状态
    /// </summary>
    public enum EnumBankAcctStatus
    {
        
        /// <summary>
        /// 未开户
        /// </summary>
        [NameValuePairAttribute(Name="未开户", Value="0")]
        UnOpenAccount,
        
        /// <summary>
        /// 未签约
        /// </summary>
        [NameValuePairAttribute(Name="未签约", Value="2")]
        UnSign,
        
        /// <summary>
        /// 待绑定
        /// </summary>
        [NameValuePairAttribute(Name="待绑定", Value="3")]
        BindPending,
        
        /// <summary>
        /// 已绑定
        /// </summary>
        [NameValuePairAttribute(Name="已绑定", Value="1")]
        Binded,
        
        /// <summary>
        /// 已解绑
        /// </summary>
        [NameValuePairAttribute(Name="已解绑", Value="4")]
        UnBind,
        
        /// <summary>
        /// 待启用
        /// </summary>
        [NameValuePairAttribute(Name="待启用", Value="5")]
        EnablePending,
    }
    
    /// <summary>
    /// 是否true/false，1/0
    /// </summary>
    public enum EnumnYesNo
    {
        
        /// <summary>
        /// 否
        /// </summary>
        [NameValuePairAttribute(Name="否", Value="0")]
        No,
        
        /// <summary>
        /// 是
        /// </summary>
        [NameValuePairAttribute(Name="是", Value="1")]
        Yes,
    }
    
    /// <summary>
    /// 发行人类型
    /// </summary>
    public enum EnumOrgFlag
    {
        
        /// <summary>
        /// 个人
        /// </summary>
        [NameValuePairAttribute(Name="个人", Value="0")]
        Person,
        
        /// <summary>
        /// 机构
        /// </summary>
        [NameValuePairAttribute(Name="机构", Value="1")]
        Organization,
    }
    
    /// <summary>
    /// 追取货款申请状态
    /// </summary>
    public enum EnumApplyStatus
    {
        
        /// <summary>
        /// 未缴款
        /// </summary>
        [NameValuePairAttribute(Name="未缴款", Value="0")]
        PayPendding,
        
        /// <summary>
        /// 部分缴款
        /// </summary>
        [NameValuePairAttribute(Name="部分缴款", Value="1")]
        PayPartial,
        
        /// <summary>
        /// 部分缴款终结
        /// </summary>
        [NameValuePairAttribute(Name="部分缴款终结", Value="2")]
        PayPartialFinished,
        
        /// <summary>
        /// 已缴清
        /// </summary>
        [NameValuePairAttribute(Name="已缴清", Value="3")]
        PayFinished,
    }
    
    /// <summary>
    /// 出入金类型
    /// </summary>
    public enum EnumCashInOut
    {
        
        /// <summary>
        /// 充值申请
        /// </summary>
        [NameValuePairAttribute(Name="充值申请", Value="in")]
        In,
        
        /// <summary>
        /// 提现申请
        /// </summary>
        [NameValuePairAttribute(Name="提现申请", Value="out")]
        Out,
    }
    
    /// <summary>
    /// 提货类型
    /// </summary>
    public enum EnumPickUpStatus
    {
        
        /// <summary>
        /// 申请
        /// </summary>
        [NameValuePairAttribute(Name="申请中", Value="apy")]
        ApplyPendding,
        
        /// <summary>
        /// 撤单
        /// </summary>
        [NameValuePairAttribute(Name="已撤销", Value="cancel")]
        Canceled,
        
        /// <summary>
        /// 确认否决
        /// </summary>
        [NameValuePairAttribute(Name="确认否决", Value="cfmrjt")]
        Cfmrjt,
        
        /// <summary>
        /// 提货确认
        /// </summary>
        [NameValuePairAttribute(Name="已确认", Value="cfm")]
        Cfm,
        
        /// <summary>
        /// 提货完成
        /// </summary>
        [NameValuePairAttribute(Name="提货完成", Value="fin")]
        Fin,
    }
}


namespace mshtml
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The GUID must stay exactly as written, because the TypeIdentifier attribute makes this local
    /// declaration stand for the real MSHTML interface, and the runtime matches the two by this
    /// GUID. If the GUID changes, casting the browser's document object to this type fails at run
    /// time. The interface derives from IHTMLDocument; as a dispatch interface its members are
    /// called by DispId, not by their slot after the base interface's members.
    /// </summary>
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        /// <summary>
        /// The call is dispatched through DispId 1071, so that number has to stay fixed. With the
        /// default empty href, the new style sheet starts with no rules, and addRule is then used
        /// to fill it. The default index of -1 appends the sheet after the document's existing
        /// sheets, which lets its rules override the page's own styles on equal specificity. The
        /// returned object is a live COM reference into the document, so it is only usable while
        /// that document stays loaded.
        /// </summary>
        [DispId(1071)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLStyleSheet createStyleSheet([In] [MarshalAs(UnmanagedType.BStr)] string bstrHref = "", [In] int lIndex = -1);
    }
    
    /// <summary>
    /// IHTMLDocument2 的基接口，与上面两个接口一样在本地声明，以 GUID 对应 MSHTML 的同名接口。
    /// </summary>
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLDocument
    {
    }
    
    /// <summary>
    /// Only addRule is declared. Callers therefore need nothing else from the style sheet. The GUID
    /// ties this local type to the MSHTML style sheet interface in the same way as the document
    /// interface above.
    /// </summary>
    [Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLStyleSheet
    {
        /// <summary>
        /// Adds one rule to the sheet. The selector and the declarations are passed separately; for
        /// example, "body" and "margin:0" become the rule body { margin:0 }. With the default index
        /// of -1 the rule goes at the end of the sheet. Later rules win over earlier ones of equal
        /// specificity, so a rule added this way overrides an earlier rule for the same selector.
        /// The returned int is the new rule's position in the sheet. Both strings are marshalled as
        /// BSTRs, so the calling thread must be able to call into the page's COM objects.
        /// </summary>
        [DispId(1010)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int addRule([In] [MarshalAs(UnmanagedType.BStr)] string bstrSelector, [In] [MarshalAs(UnmanagedType.BStr)] string bstrStyle, [In] int lIndex = -1);
    }
}

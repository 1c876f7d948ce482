namespace Bootstrap {
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    
    
    internal class EmbeddedAssemblyResolver {
        
        private static Hashtable resolvedAssemblies = new Hashtable();
        
        private static Hashtable writtenFiles = new Hashtable();
        
        private static bool initialized = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void Initialize() {
            if ((initialized == false)) {
                initialized = true;
                System.AppDomain currentDomain = System.AppDomain.CurrentDomain;
                currentDomain.AssemblyResolve += new System.ResolveEventHandler(OnAssemblyResolve);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args) {
            Hashtable obj = default(Hashtable);
            string name;
            object loadedAssembly;
            string text;
            System.Reflection.Assembly[] loadedAssemblies;
            string resourceName;
            byte[] rawData;
            string resourceNamePrefix;
            System.IO.Stream stm;
            System.IO.BinaryReader reader;
            byte[] buffer;
            bool fileIOException;
            System.Reflection.Assembly result;
            string tempFile;
            string text3;
            System.IO.FileStream output;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter((obj = resolvedAssemblies), ref lockTaken);
                name = args.Name.Trim();
                loadedAssembly = resolvedAssemblies[name];
                if ((loadedAssembly == null)) {
                    try {
                        text = GetSimpleName(name);
                        loadedAssemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                        foreach (System.Reflection.Assembly assembly in loadedAssemblies) {
                            if ((assembly.GetName().Name.ToUpper() == text.ToUpper())) {
                                return assembly;
                            }
                        }
                    }
                    catch {
                    }
                }
                if ((loadedAssembly == null)) {
                    try {
                        System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                        resourceName = GetSimpleName(name);
                        rawData = System.Text.Encoding.Unicode.GetBytes(resourceName);
                        resourceNamePrefix = (fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(36150) + System.Convert.ToBase64String(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.eRUfYuvJc(rawData)));
                        stm = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(resourceNamePrefix);
                        if ((stm != null)) {
                            try {
                                reader = new System.IO.BinaryReader(stm);
                                reader.BaseStream.Position = 0;
                                buffer = new byte[stm.Length];
                                reader.Read(buffer, 0, buffer.Length);
                                reader.Close();
                                fileIOException = false;
                                result = null;
                                try {
                                    result = System.Reflection.Assembly.Load(buffer);
                                }
                                catch (System.IO.FileLoadException ) {
                                    fileIOException = true;
                                }
                                catch (System.BadImageFormatException ) {
                                    fileIOException = true;
                                }
                                if (fileIOException) {
                                    tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), resourceNamePrefix);
                                    text3 = System.IO.Path.Combine(tempFile, (resourceName + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(36182)));
                                    if ((System.IO.File.Exists(text3) == false)
                                                || (writtenFiles.ContainsKey(text3) == false)) {
                                        try {
                                            writtenFiles[text3] = null;
                                            if ((System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(text3)) == false)) {
                                                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(text3));
                                            }
                                            output = new System.IO.FileStream(text3, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                                            output.Write(buffer, 0, buffer.Length);
                                            output.Close();
                                        }
                                        catch {
                                        }
                                    }
                                    if ((System.Linq.Enumerable.SequenceEqual(System.IO.File.ReadAllBytes(text3), buffer) == false)) {
                                        return null;
                                    }
                                    result = System.Reflection.Assembly.LoadFile(text3);
                                    resolvedAssemblies.Add(name, result);
                                }
                                else {
                                    resolvedAssemblies.Add(name, result);
                                }
                                return result;
                            }
                            catch (System.Exception ) {
                            }
                        }
                    }
                    catch (System.Exception ) {
                    }
                    return null;
                }
                return ((System.Reflection.Assembly)(loadedAssembly));
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(obj);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSimpleName(string name) {
            string text2 = name.Trim();
            int num2 = text2.IndexOf(',');
            if ((num2 >= 0)) {
                text2 = text2.Substring(0, num2);
            }
            return text2;
        }
    }
}

internal sealed class Startup {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.STAThreadAttribute()]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void Main() {
        Bootstrap.EmbeddedAssemblyResolver.Initialize();
        Ralrorio.Client.App.Main();
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static Startup() {
        Bootstrap.EmbeddedAssemblyResolver.Initialize();
    }
}

namespace mshtml {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [CompilerGenerated()]
    [Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B")]
    [DefaultMember("item")]
    [TypeIdentifier()]
    public interface IHTMLStyleSheet {
        
        [DispId(1010)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int addRule([In()] [MarshalAs(UnmanagedType.BStr)] string bstrSelector, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrStyle, [In()] int lIndex = -1);
    }
}
namespace mshtml {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [CompilerGenerated()]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [DefaultMember("activeElement")]
    [TypeIdentifier()]
    public interface IHTMLDocument2 : IHTMLDocument {
        
        [DispId(1071)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLStyleSheet createStyleSheet([In()] [MarshalAs(UnmanagedType.BStr)] string bstrHref = "", [In()] int lIndex = -1);
    }
}
namespace Ralrorio.Client.Common {
    using Ralrorio.Base.Common;
    
    
    public enum EnumApplyStatus {
        
        [NameValuePair(Name="未缴款", Value="0")]
        PayPendding = 0,
        
        [NameValuePair(Name="部分缴款", Value="1")]
        PayPartial = 1,
        
        [NameValuePair(Name="部分缴款终结", Value="2")]
        PayPartialFinished = 2,
        
        [NameValuePair(Name="已缴清", Value="3")]
        PayFinished = 3,
    }

    public enum EnumBank {
        
        [NameValuePair(Name="建设银行", Value="ccb")]
        CCB = 0,
        
        [NameValuePair(Name="工商银行", Value="icbc")]
        ICBC = 1,
        
        [NameValuePair(Name="民生银行", Value="cmbc")]
        CMBC = 2,
        
        [NameValuePair(Name="浙商银行", Value="elrabex")]
        ELRABEX = 3,
        
        [NameValuePair(Name="光大银行", Value="ceb")]
        CEB = 4,
    }

    public enum EnumBankAcctStatus {
        
        [NameValuePair(Name="未开户", Value="0")]
        UnOpenAccount = 0,
        
        [NameValuePair(Name="未签约", Value="2")]
        UnSign = 1,
        
        [NameValuePair(Name="待绑定", Value="3")]
        BindPending = 2,
        
        [NameValuePair(Name="已绑定", Value="1")]
        Binded = 3,
        
        [NameValuePair(Name="已解绑", Value="4")]
        UnBind = 4,
        
        [NameValuePair(Name="待启用", Value="5")]
        EnablePending = 5,
    }

    public enum EnumCashInOut {
        
        [NameValuePair(Name="充值申请", Value="in")]
        In = 0,
        
        [NameValuePair(Name="提现申请", Value="out")]
        Out = 1,
    }

    public enum EnumElrabexBankBizType {
        
        [NameValuePair(Name="签约", Value="0")]
        Sign = 0,
        
        [NameValuePair(Name="出入金", Value="1")]
        CanshInOut = 1,
        
        [NameValuePair(Name="变更结算账号或客户信息", Value="2")]
        ChangeAccountOrCustomerInfo = 2,
    }

    public enum EnumEntrustBs {
        
        [NameValuePair(Name="采购", Value="1")]
        Buy = 0,
        
        [NameValuePair(Name="转让", Value="2")]
        Sell = 1,
    }

    public enum EnumnYesNo {
        
        [NameValuePair(Name="是", Value="1")]
        Yes = 1,
        
        [NameValuePair(Name="否", Value="0")]
        No = 0,
    }

    public enum EnumOrgFlag {
        
        [NameValuePair(Name="个人", Value="0")]
        Person = 0,
        
        [NameValuePair(Name="机构", Value="1")]
        Organization = 1,
    }

    public enum EnumPeriodDayType {
        
        [NameValuePair(Name="自然日", Value="natural")]
        Natural = 0,
        
        [NameValuePair(Name="交易日", Value="trade")]
        Trade = 1,
    }

    public enum EnumPickUpStatus {
        
        [NameValuePair(Name="申请中", Value="apy")]
        ApplyPendding = 0,
        
        [NameValuePair(Name="已撤销", Value="cancel")]
        Canceled = 1,
        
        [NameValuePair(Name="确认否决", Value="cfmrjt")]
        Cfmrjt = 2,
        
        [NameValuePair(Name="已确认", Value="cfm")]
        Cfm = 3,
        
        [NameValuePair(Name="提货完成", Value="fin")]
        Fin = 4,
    }

    public enum EnumPickUpWay {
        
        [NameValuePair(Name="快递配送", Value="EXP")]
        Post = 0,
        
        [NameValuePair(Name="自提", Value="SELF")]
        Self = 1,
    }

    public enum EnumStockStatus {
        
        [NameValuePair(Name="正常", Value="NORMAL")]
        Normal = 0,
        
        [NameValuePair(Name="停止交易", Value="PAUSE")]
        Pause = 1,
        
        [NameValuePair(Name="退出平台", Value="DELIST")]
        Delist = 2,
        
        [NameValuePair(Name="准备预售", Value="FORMKT")]
        Formkt = 3,
        
        [NameValuePair(Name="预售中", Value="PREODR")]
        Preodr = 4,
        
        [NameValuePair(Name="预售完成", Value="PODROV")]
        Podrov = 5,
    }

    public enum EnumTgtslSource {
        
        [NameValuePair(Name="提货", Value="STA")]
        STA = 0,
        
        [NameValuePair(Name="活动", Value="ACT")]
        ACT = 1,
        
        [NameValuePair(Name="其他", Value="OTH")]
        OTH = 2,
    }

    public enum EnumTgtslStatus {
        
        [NameValuePair(Name="配售中", Value="SL")]
        SL = 0,
        
        [NameValuePair(Name="部分成交", Value="PD")]
        PD = 1,
        
        [NameValuePair(Name="已成交", Value="DL")]
        DL = 2,
        
        [NameValuePair(Name="已过期", Value="EP")]
        EP = 3,
        
        [NameValuePair(Name="已作废", Value="WD")]
        WD = 4,
    }
}

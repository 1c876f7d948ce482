namespace Bootstrap 
{
    internal class ModuleInitializer 
	{
	
        private static bool initialized = false;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ModuleInitializer()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ModuleInitializer()
        {
        }
    }

}

namespace AssemblyLoading 
{
    internal class EmbeddedAssemblyResolver {
        private static System.Collections.Hashtable loadedAssemblies = new System.Collections.Hashtable();
        private static bool registered = false;
    
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Register() 
        {
            if (!registered)
            {
            	registered = true;
                System.AppDomain domain = System.AppDomain.CurrentDomain;
                domain.AssemblyResolve += new System.ResolveEventHandler(ResolveAssembly);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.Reflection.Assembly ResolveAssembly(object c, System.ResolveEventArgs d)
        {
            System.Collections.Hashtable key = null;
            string fullName;
            object cached;
            string shortName;
            System.Reflection.Assembly[] o;
            string assemblyName;
            byte[] nameBytes;
            string resourceContent;
            System.IO.Stream @as;
            System.IO.BinaryReader reader;
            byte[] assemblyDataBytes;
            bool loadingDenied;
            System.Reflection.Assembly asm;
            string compilePath;
            string outpath;
            System.IO.FileStream outstr;
            bool lockTaken = false;
            
            try {
                System.Threading.Monitor.Enter(key = loadedAssemblies, ref lockTaken);
                fullName = d.Name.Trim();
                cached = loadedAssemblies[fullName];
                if (cached == null)
                {
                    try
                    {
                        shortName = GetShortName(fullName);
                        o = System.AppDomain.CurrentDomain.GetAssemblies();
                        foreach (System.Reflection.Assembly s in o)
                        {
                            if (s.GetName().Name.ToUpper() == shortName.ToUpper())
                            {
                                return s;
                            }
                        }
                    } catch {}
                }
                if (cached == null)
                {
                    try
                    {
                        System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                        assemblyName = GetShortName(fullName);
                        nameBytes = System.Text.Encoding.Unicode.GetBytes(assemblyName);
                        resourceContent = e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(37832) + System.Convert.ToBase64String(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.egf0s7Q7M(nameBytes));
                        @as = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(resourceContent);
                        if (@as != null)
                        {
                            try
                            {
                                reader = new System.IO.BinaryReader(@as);
                                reader.BaseStream.Position = 0;
                                assemblyDataBytes = new byte[@as.Length];
                                reader.Read(assemblyDataBytes, 0, assemblyDataBytes.Length);
                                reader.Close();
                                loadingDenied = false;
                                asm = null;
                                try
                                {
                                    asm = System.Reflection.Assembly.Load(assemblyDataBytes);
                                } catch (System.IO.FileLoadException)
                                {
                                    loadingDenied = true;
                                } catch (System.BadImageFormatException)
                                {
                                    loadingDenied = true;
                                }
                                if (loadingDenied)
                                {
                                    compilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), resourceContent);
                                    outpath = System.IO.Path.Combine(compilePath, assemblyName + e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(37864));
                                    if (!System.IO.File.Exists(outpath) || !System.Linq.Enumerable.SequenceEqual(System.IO.File.ReadAllBytes(outpath), assemblyDataBytes))
                                    {
                                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outpath));
                                        outstr = new System.IO.FileStream(outpath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                                        outstr.Write(assemblyDataBytes, 0, assemblyDataBytes.Length);
                                        outstr.Close();
                                    }
                                    asm = System.Reflection.Assembly.LoadFile(outpath);
                                    loadedAssemblies.Add(fullName, asm);
                                } else
                                {
                                    loadedAssemblies.Add(fullName, asm);
                                }
                                return asm;
                            } catch {}
                        }
                    } catch {}
                    return null;
                } else 
                {
                    return (System.Reflection.Assembly)cached;
                }
            } 
            finally 
            {
                if (lockTaken) 
                {
                    System.Threading.Monitor.Exit(key);
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetShortName(string c) 
        {
            string d = c.Trim();
            int idx = d.IndexOf(',');
            if (idx >= 0) 
            {
                d = d.Substring(0, idx);
            }
            return d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EmbeddedAssemblyResolver()
        {
        }
    }
}

internal sealed class EntryPoint
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	[System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode()]
	[System.STAThread()]
	public static void Main() 
	{
		AssemblyLoading.EmbeddedAssemblyResolver.Register();
		Ralrorio.Client.App.Main();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static EntryPoint()
	{
		AssemblyLoading.EmbeddedAssemblyResolver.Register();
	}
}

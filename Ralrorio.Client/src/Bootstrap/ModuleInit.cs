/*
 * Declares a static Initialize method whose empty body changes no state when called.
 */
namespace Bootstrap {
    using System.Runtime;
    using System.Runtime.CompilerServices;
    
    
    internal class ModuleInit {

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void Initialize() {
        }
    }
}

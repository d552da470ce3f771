/*
 * Reports the full name and version of the assembly that holds this code, plus a fixed text label.
 * VersionId is always 1, so VersionDescription always returns the case 1 text, and the other cases
 * are reached only if VersionId changes.
 */
using System;
using System.Reflection;

namespace alteLor.PhotoController {
    /// <summary>
    /// Because this class is named Version, plain Version inside this namespace means this class,
    /// so the framework type has to be written System.Version.
    /// </summary>
    internal sealed class Version {
        public static string Name {
            get{return Assembly.GetExecutingAssembly().GetName().FullName;}
        }
        
        public static int VersionId {
            get{return 1;}	
        }
        
        public static string VersionDescription { 
            get {
                switch(VersionId) {
                    case 0:
                        return "PhotoController Component Release 1";
                    case 1:
                        return "PhotoController Component 1 Developer License";
                    case 2:
                        return "PhotoController Component 5 Developers License";
                    case 3:
                        return "PhotoController Component 10 Developers License";
                    case 4:
                        return "PhotoController Component Unlimited Developers License";
                    case 5:
                        return "PhotoController Bundle License";
                    case 6:
                        return "PhotoController Bundle Unlimited License";
                    default:   
                        return "PhotoController Component Beta";
                }
            }
        }

        /// <summary>
        /// Builds a throwaway instance just to call GetVersion, which reads the version of the
        /// assembly holding this code.
        /// </summary>
        public static System.Version Value{get{return new Version().GetVersion();}}
        
        public System.Version GetVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}

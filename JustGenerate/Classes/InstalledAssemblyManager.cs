/*
 * Loads three SQL Server management assemblies by partial name in a fixed order, stopping at the
 * first one that fails.
 */
using System.Reflection;
using Microsoft.SqlServer.Management.Smo;

namespace JustGenerate.Classes
{
   public class InstalledAssemblyManager
    {
       public static System.Reflection.Assembly LoadSmoAssemblies()
       {
           System.Reflection.Assembly loadedAssembly = null;

           //Try to load the assembly 
           // - Requires the ConnectInfo to be loaded first
           loadedAssembly = System.Reflection.Assembly.LoadWithPartialName("Microsoft.SqlServer.ConnectionInfo");

           if (loadedAssembly != null)
           {
               // Runs only after ConnectionInfo has loaded.
               loadedAssembly = System.Reflection.Assembly.LoadWithPartialName("Microsoft.SqlServer.Management.Sdk.Sfc");
           }
           else
           {
               return null;
           }

           if (loadedAssembly != null)
           {
               loadedAssembly = System.Reflection.Assembly.LoadWithPartialName("Microsoft.SqlServer.Smo");
           }
           else
           {
               return null;
           }

           // Holds the Smo assembly, or null if only that last load failed, so callers get null
           // for any failure.
           return loadedAssembly;
       }

    }



}

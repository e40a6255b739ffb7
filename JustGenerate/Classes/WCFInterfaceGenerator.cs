/*
 * Generates a WCF service contract interface source file in C# or VB from a list of method
 * signatures supplied ready-made by the caller. Create calls AppendHeader for the imports and the
 * namespace opening, writes the contract attribute and interface declaration, then calls
 * AppendPublicMethods to add one operation per signature. After closing the blocks it passes the
 * buffer to WriteGeneratedCode. Opening and closing lines are split between AppendHeader and
 * Create, so the two must change together.
 */
using System;
using System.Text;
using JustGenerate.Constants;
using System.Windows.Forms;
using JustGenerate.Properties;
using System.IO;

namespace JustGenerate.Classes
{
    /// <summary>
    /// Writes the service contract interface I&lt;Name&gt;Data in C# or VB into
    /// GenerationWritePath\DataAccessLayer.
    /// </summary>
    public class WCFInterfaceGenerator
    {
        /// <summary>
        /// Recreated on each Create call so output does not accumulate.
        /// </summary>
        StringBuilder generatedCode;
        String _objectName;
        /// <summary>
        /// Each entry is copied into the interface verbatim, so it must already be a valid
        /// signature in the chosen language.
        /// </summary>
        String[] _methodSignatures;
        String _nameSpaceName;
        Enums.Language _languageType;

        public WCFInterfaceGenerator(String objectName,String[] methodSignatures, String nameSpaceName, Enums.Language languageType)
        {
            _objectName = objectName;
            _methodSignatures = methodSignatures;
            _nameSpaceName = nameSpaceName;
            _languageType = languageType;
        }

        /// <summary>
        /// Any language other than CSharp gets VB output. The VB branch has no opening brace
        /// because Namespace/Interface blocks are closed by End statements.
        /// </summary>
        public void Create()
        {
            generatedCode = new StringBuilder();
            AppendHeader(generatedCode);
            if(_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t[ServiceContract]");
                // An object name "customer" yields an interface named ICustomerData when the
                // helper capitalises it; the file name is built from the same call, so the two
                // stay in step.
                generatedCode.AppendFormat("\tpublic interface I{0}Data", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t{");
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t#region Public Methods");
                AppendPublicMethods(generatedCode);
                generatedCode.AppendLine("\t\t#endregion");
                generatedCode.AppendLine("\t}");
                generatedCode.AppendLine("}");
            }
            else
            {
                // The trailing " _" is the VB line continuation that joins the attribute to the
                // interface line below.
                generatedCode.AppendLine("\t<ServiceContract()> _");
                generatedCode.AppendFormat("\tpublic interface I{0}Data", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                // VB region names must be quoted strings, unlike the bare C# region name.
                generatedCode.AppendLine("\t\t#region \"Public Methods\"");
                AppendPublicMethods(generatedCode);
                generatedCode.AppendLine("\t\t#End Region");
                generatedCode.AppendLine("\tEnd Interface");
                generatedCode.AppendLine("End Namespace");
            }
            WriteGeneratedCode(generatedCode);
        }

        private void AppendPublicMethods(StringBuilder generatedCode)
        {
            // An empty signature array yields an interface with no members.
            foreach (String methodSignature in _methodSignatures)
            {
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendLine("\t\t[OperationContract]");
                else
                    generatedCode.AppendLine("\t\t<OperationContract()> _");
                // Signatures are written as given. C# needs a trailing semicolon for an interface
                // member; VB takes none.
                generatedCode.AppendLine("\t\t" + methodSignature + (_languageType == Enums.Language.CSharp ? ";": ""));
                // A blank line separates each operation from the next.
                generatedCode.AppendLine();
            }
        }
        private void AppendHeader(StringBuilder generatedCode)
        {
            if(_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("using System;");
                generatedCode.AppendLine("using System.Collections.Generic;");
                generatedCode.AppendLine("using System.ServiceModel;");
            }
            else
            {
                generatedCode.AppendLine("Imports System");
                generatedCode.AppendLine("Imports System.Collections.Generic");
                generatedCode.AppendLine("Imports System.ServiceModel"); 
            }
            generatedCode.AppendLine();
            // The C# brace opened here is closed in Create, and VB's Namespace is closed there by
            // End Namespace.
            if(_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("{");
            }
            else
            {
                generatedCode.AppendFormat("Namespace {0}.DataAccess",_nameSpaceName);
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// An existing file is always overwritten. The DataAccessLayer folder
        /// is not created here, and when it is missing the write fails into the catch block.
        /// </summary>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter sw = null;

            try
            {
                // With GenerationWritePath "C:\Gen" and object name "customer" this gives
                // "C:\Gen\DataAccessLayer\ICustomerData.cs".
                string path = Path.Combine(Settings.Default.GenerationWritePath, @"DataAccessLayer") + @"\" + "I" + Helper.CapitaliseFirstChar(_objectName) + "Data" + (_languageType == Enums.Language.CSharp ? ".cs" : ".vb");
                sw = new System.IO.StreamWriter(path);
                sw.Write(generatedCode.ToString());
            }
            catch (Exception ex)
            {
                // The failure is shown and logged but not rethrown, so Create's caller sees no
                // error.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The writer stays null when opening the file failed, so only an opened writer is
                // flushed and closed.
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }
            }
        }
    }
 
}

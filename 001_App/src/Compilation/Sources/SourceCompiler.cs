/*
 * Compiles C# source text or source files against the base class's parameters and stores the
 * loaded assembly for the inherited lookups. The constructors add any extra references and then
 * compile the given source in one step.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Compilation;

namespace Compilation.Sources
{
    public class SourceCompiler : DynamicCompiler
    {
        public SourceCompiler() : this(null, null) { }

        public SourceCompiler(String src, String[] assemblies)
        {
            // The base constructor has already created compilerParameters, so extra references can
            // be added here before compiling.
            if (assemblies != null && assemblies.Length > 0)
            {
                foreach (String assembly in assemblies)
                {
                    compilerParameters.ReferencedAssemblies.Add(assembly);
                }
            }
            // With a null source, as in the parameterless constructor, nothing is compiled and the
            // caller must call a compile method later.
            CompileFromSource(src);
        }

        public SourceCompiler(String src) : this(src, null) { }

        public Assembly CompileFromFiles(String[] src)
        {
            CompilerResults results = codeProvider.CompileAssemblyFromFile(compilerParameters, src);
            if (results.Errors.HasErrors)
            {
                // The thrown message carries no compiler error text, unlike CompileFromSource.
                throw new Exception(Strings2.StringTable.GetString(10252));
            }

            compiledAssembly = results.CompiledAssembly;
            return compiledAssembly;
        }

        public Assembly CompileFromSource(String src)
        {
            if (String.IsNullOrEmpty(src))
            {
                // Empty input returns null and leaves any earlier compiledAssembly unchanged.
                return null;
            }

            CompilerResults results = codeProvider.CompileAssemblyFromSource(compilerParameters, src);
            if (results.Errors.HasErrors)
            {
                String errormsg = null;
                // Errors holds warnings as well as errors, so every entry's text is joined with no
                // separator.
                foreach (CompilerError error in results.Errors)
                {
                    errormsg += error.ErrorText;
                }

                throw new Exception(Strings2.StringTable.GetString(10252) + errormsg);
            }

            compiledAssembly = results.CompiledAssembly;
            return compiledAssembly;
        }
    }
}

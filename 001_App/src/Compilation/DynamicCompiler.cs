/*
 * Compiles C# code at run time into an in-memory assembly and then finds types and methods in it
 * by name through reflection. The constructor sets up a C# code provider and shared compiler
 * parameters, with default references, before any compile. Subclasses compile the code and store
 * the result in compiledAssembly. The lookup methods read that field and return null until it is
 * set.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Reflection;

namespace Compilation
{
    public class DynamicCompiler
    {
        /// <summary>
        /// Null until a subclass stores a successful compile result; each lookup below checks or
        /// relies on it.
        /// </summary>
        protected Assembly compiledAssembly;
        protected CodeDomProvider codeProvider;
        protected CompilerParameters compilerParameters;

        public DynamicCompiler()
        {
            // InitializeCompiler is virtual and runs from the base constructor, so an override
            // runs before the body of any subclass constructor.
            InitializeCompiler();
        }

        /// <summary>
        /// Egy kis segítség a legszükségesebb assemblyk betöltéséhez.
        /// </summary>
        private void AddDefaultReferences()
        {
            // These references are added first, so assemblies a subclass adds later are appended
            // after them.
            compilerParameters.ReferencedAssemblies.Add(Strings2.StringTable.GetString(10126));
            compilerParameters.ReferencedAssemblies.Add(Strings2.StringTable.GetString(10150));
            compilerParameters.ReferencedAssemblies.Add(Strings2.StringTable.GetString(10184));
        }

        protected virtual void InitializeCompiler()
        {
            codeProvider = new CSharpCodeProvider();
            compilerParameters = new System.CodeDom.Compiler.CompilerParameters();

            AddDefaultReferences();

            compilerParameters.GenerateExecutable = false;
            // The output is a library loaded straight into the current process, so no executable
            // file is produced.
            compilerParameters.GenerateInMemory = true;
        }

        public virtual Assembly GetCompiledAssembly()
        {
            return compiledAssembly;
        }

        public MethodInfo FindMethod(Type type, String methodName)
        {
            // Only public methods, inherited ones included, are searched; with overloads the first
            // match that GetMethods yields is returned, and null if none matches.
            foreach (MethodInfo method in type.GetMethods())
            {
                if (method.Name == methodName)
                {
                    return method;
                }
                else { continue; }
            }
            return null;
        }

        /// <summary>
        /// This function searches for the wanted type.
        /// </summary>
        /// <param name="typeName">The wanted type Full Name.</param>
        /// <returns>The found type or null.</returns>
        public Type FindType(string typeName)
        {
            if (compiledAssembly == null)
            {
                return null;
            }
            Type type = compiledAssembly.GetType(typeName);

            if (type == null)
            {
                // The fallback compares FullName against every type; if more than one matched, the
                // last one found would be kept.
                foreach (Type candidate in compiledAssembly.GetTypes())
                {
                    if (candidate.FullName == typeName)
                    {
                        type = candidate;
                    }
                    else { continue; }
                }
            }
            if (type == null)
            {
                Logging.Logger.LogDebug(Strings2.StringTable.GetString(10236) + typeName);
            }

            return type;
        }

        /// <summary>
        /// This function searches for the wanted method.
        /// </summary>
        /// <param name="typeName">The type full name.</param>
        /// <param name="methodName">The method name.</param>
        /// <returns>The wanted method or null.</returns>
        public MethodInfo FindMethodByTypeName(String typeName, String methodName)
        {
            // Without a compiled assembly this returns null at once, so FindType's debug log is
            // not written.
            if (compiledAssembly != null)
            {
                Type type = FindType(typeName);
                if (type == null)
                {
                    return null;
                }

                foreach (MethodInfo method in type.GetMethods())
                {
                    if (method.Name == methodName)
                    {
                        return method;
                    }
                    else { continue; }
                }
            }
            return null;
        }
    }
}

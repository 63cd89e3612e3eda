/*
 * Checks SourceCompiler through a subclass that compiles against System.dll. A one-class source is
 * built from text or from files, and its type and method are found by name. Lookups that miss give
 * null, and compile errors come back as a plain Exception whose message starts with
 * GetString(10252).
 */
using System;
using System.IO;
using System.Reflection;
using Compilation.Sources;
using Strings2;
using Xunit;

namespace CommonUtil.Tests
{
    public class CompilationTests
    {
        // The default references are hidden-string tokens, which no compiler finds: drop them.
        sealed class Compiler : SourceCompiler
        {
            public Compiler(string src) : base(src, new[] { "System.dll" }) { }
            protected override void InitializeCompiler()
            {
                base.InitializeCompiler();
                // Clearing after base.InitializeCompiler removes whatever references the base
                // setup added; Source still needs System.dll for System.Uri.
                compilerParameters.ReferencedAssemblies.Clear();
            }
        }

        const string Source = "namespace N { public class C { public static string Host(string url) { return new System.Uri(url).Host; } } }";

        [Fact]
        public void CompiledSourceGivesItsTypesAndMethods()
        {
            var compiler = new Compiler(Source);
            Type type = compiler.FindType("N.C");
            Assert.Same(compiler.GetCompiledAssembly(), type.Assembly);
            Assert.Equal("a.b", compiler.FindMethod(type, "Host").Invoke(null, new object[] { "http://a.b/c" }));
            Assert.Same(compiler.FindMethod(type, "Host"), compiler.FindMethodByTypeName("N.C", "Host"));
            Assert.Null(compiler.FindMethod(type, "Port"));
            Assert.Null(compiler.FindMethodByTypeName("N.C", "Port"));
            Assert.Null(compiler.FindMethodByTypeName("N.D", "Host"));
            Assert.Null(compiler.FindType("N.D"));
            // A SourceCompiler built with no source finds no type and throws nothing.
            Assert.Null(new SourceCompiler().FindType("N.C"));
        }

        [Fact]
        public void CompileFromFilesLoadsTheFiles()
        {
            string dir = IconFileTests.NewFolder();
            File.WriteAllText(Path.Combine(dir, "good.cs"), Source);
            File.WriteAllText(Path.Combine(dir, "bad.cs"), "class {");
            // A null source compiles nothing at construction; CompileFromFiles builds later, and
            // FindType searches the assembly it returned.
            var compiler = new Compiler(null);
            Assembly built = compiler.CompileFromFiles(new[] { Path.Combine(dir, "good.cs") });
            Assert.Same(built, compiler.FindType("N.C").Assembly);
            var error = Assert.Throws<Exception>(() => compiler.CompileFromFiles(new[] { Path.Combine(dir, "bad.cs") }));
            // A failing file gives exactly the GetString(10252) text, while the source-string
            // constructor in the next test appends further detail after it.
            Assert.Equal(StringTable.GetString(10252), error.Message);
        }

        [Fact]
        public void CompileErrorsSurfaceAsTheException()
        {
            var error = Assert.Throws<Exception>(() => new Compiler("class {"));
            Assert.StartsWith(StringTable.GetString(10252), error.Message);
            Assert.True(error.Message.Length > StringTable.GetString(10252).Length);
            // as written, each default reference fails to load
            error = Assert.Throws<Exception>(() => new SourceCompiler(Source));
            Assert.StartsWith(StringTable.GetString(10252), error.Message);
            Assert.Contains(StringTable.GetString(10126), error.Message);
        }
    }
}

using System;
using System.Reflection;

namespace System.OpenTK.GLControl4223786 {
    static class AssemblyVersionInformation {
        internal const string AssemblyTitle = "OpenTK.GLControl";
        internal const string AssemblyProduct = "OpenTK";
        internal const string AssemblyDescription = "A set of fast, low-level C# bindings for OpenGL, OpenGL ES and OpenAL.";
        /// <summary>
        /// Being const, these values are inlined into any code that references them and can serve
        /// as attribute arguments.
        /// </summary>
        internal const string AssemblyVersion = "3.1.0";
        internal const string AssemblyFileVersion = "3.1.0";
        internal const bool CLSCompliant = true;
        internal const string AssemblyCopyright = "Copyright (c) 2006 - 2019 Alex Sample <alex.sample@mail.example> for the Open Toolkit library.";
    }
}

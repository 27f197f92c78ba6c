/*
 * Loads dependent assemblies from DLLs embedded in the executing assembly when normal probing
 * fails. Init hooks a handler into the current domain's AssemblyResolve event. The handler turns
 * the requested name into a file name, matches it against manifest resource names gathered once at
 * type initialization, and loads the matching bytes from memory. LoadDLL works differently: it
 * reads a byte array from the assembly's Properties.Resources table, writes it beside the
 * executing assembly and loads that file. Init must run before the first failed reference for the
 * handler to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

public static class AssemblyResolver
{
    public static void Init()
    {
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }
    static IDictionary<string, Assembly> _libs = new Dictionary<string, Assembly>();
    static Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
    /// <summary>
    /// Built once during type initialization and kept to names ending in ".dll", so resources added
    /// later are not seen.
    /// </summary>
    static string[] EmbeddedLibraries = ExecutingAssembly.GetManifestResourceNames().Where(x => x.EndsWith(".dll")).ToArray();

    static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // Keeps only the simple name, e.g. "Newtonsoft.Json, Version=..., Culture=neutral,
        // PublicKeyToken=..." becomes "Newtonsoft.Json.dll".
        var assemblyName = new AssemblyName(args.Name).Name + ".dll";
        // Suffix matching allows namespace prefixes on resource names; if several names share the
        // suffix, the first in manifest order wins.
        var resources = EmbeddedLibraries.FirstOrDefault(x => x.EndsWith(assemblyName));

        // Returning null lets the runtime go on to its own failure handling.
        if (resources == null)
            return null;

        Log.logInfo("Trying to load embbeded resource: [" + assemblyName + "]");
        using (var stream = ExecutingAssembly.GetManifestResourceStream(resources))
        {
                    var buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, buffer.Length);
                    // Loads from the byte array, so nothing is written to disk on this path.
                    return Assembly.Load(buffer);
        }
    }

    /// <summary>
    /// Returns the first manifest resource name ending with dllName, or an empty string when none
    /// matches.
    /// </summary>
    private static string GetDllResourceName(string dllName)
    {
        string DLLNAme = string.Empty;
        var assembly = Assembly.GetExecutingAssembly();
 
        foreach(string resourceName in assembly.GetManifestResourceNames()) {
            if (resourceName.EndsWith(dllName))
            {
                DLLNAme = resourceName;
                break;
            }
        }
        return DLLNAme;
    }
    /// <summary>
    /// Each file is read from the resource named resourceLocation + "." + file and written to
    /// outputDir, replacing any existing file.
    /// </summary>
    private static void ExtractEmbeddedResource(string outputDir, string resourceLocation, List<string> files)
    {
        foreach (string file in files)
        {
            Log.logInfo("Loading embedded resource: " + file);
            using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().
                       GetManifestResourceStream(resourceLocation + @"." + file))
            {
                using (System.IO.FileStream fileStream =
                       new System.IO.FileStream(System.IO.Path.Combine(outputDir, file),
                                                System.IO.FileMode.Create))
                {
                    for (int i = 0; i < stream.Length; i++)
                        fileStream.WriteByte((byte)stream.ReadByte());
                    fileStream.Close();
                }
            }
        }
    }

    public static System.Reflection.Assembly LoadDLL(string DLLName)
    {
        // An index below 1 rejects names without ".DLL" and names that start with it.
        if (DLLName.ToUpper().IndexOf(".DLL") < 1)
        {
            // this is not a DLL, lets return null and finish
            return null;
        }
        Log.logInfo("Extrating DDL file:  " + DLLName);
        // Drops ".dll" in any case and swaps dots for underscores to form the resource key, e.g.
        // "My.Lib.dll" becomes "My_Lib".
        var embeddedDLL = System.Text.RegularExpressions.Regex.Replace(DLLName, @"\.dll", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        embeddedDLL = embeddedDLL.Replace(".", "_");
        var obj =
               new System.Resources.ResourceManager
                   (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Properties.Resources",
                    System.Reflection.Assembly.GetExecutingAssembly()).GetObject(embeddedDLL);
        if (obj == null)
        {
            return null;

        }
        byte[] assemblyData = (byte[])obj;
        Log.logInfo("Extracting emmbedded dll: " + DLLName + ".dll");
        string assemblyFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                         DLLName + ".dll");

        // Overwrites any file already at that path before it is loaded.
        System.IO.File.WriteAllBytes(assemblyFilename, assemblyData);
        return System.Reflection.Assembly.LoadFile(assemblyFilename);
    }

}

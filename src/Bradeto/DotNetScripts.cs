/*
 * Compiles script source in memory with a CodeDom provider and drives the result by reflection.
 * Calls go in this order: choose a language with SetLanguage or SetDefaultVbScriptOptions, set
 * references and options if needed, call Compile, call CreateInstance, then use the field and call
 * methods. References and options persist across compiles, while each Compile drops the previous
 * script instance.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using MFCMIFC80;
using Microsoft.VisualC.StlClr.Generic;

namespace Bradeto;

internal class DotNetScripts
{
	private string m_Language;

	private System.CodeDom.Compiler.CodeDomProvider m_Cl;

	private System.CodeDom.Compiler.CompilerParameters m_ClParams;

	private System.CodeDom.Compiler.CompilerResults m_ClRes;

	private object m_ScriptObj;

	private Type m_ScriptObjT;

	private string m_Ops;

	public DotNetScripts()
	{
		System.CodeDom.Compiler.CompilerParameters compilerParameters = new System.CodeDom.Compiler.CompilerParameters();
		m_ClParams = compilerParameters;
		compilerParameters.GenerateInMemory = true;
		GC.KeepAlive(this);
	}

	public void SetDefaultVbScriptOptions()
	{
		// Replaces the provider and resets the references to System.dll alone, discarding any
		// earlier SetRefs list.
		System.CodeDom.Compiler.CodeDomProvider vB = System.CodeDom.Compiler.CodeDomProvider.CreateProvider("VB");
		m_Cl = vB;
		m_Language = "VB";
		StringCollection stringCollection = new StringCollection();
		stringCollection.Add("System.dll");
		SetRefs(stringCollection);
		m_ClParams.CompilerOptions = "/optionexplicit- /imports:System,System.Math,Microsoft.VisualBasic";
		GC.KeepAlive(this);
	}

	public string GetLanguage()
	{
		return m_Language;
	}

	public void SetLanguage(string DotNetLanguage)
	{
		m_Cl = System.CodeDom.Compiler.CodeDomProvider.CreateProvider(DotNetLanguage);
		m_Language = DotNetLanguage;
	}

	public void SetRefs(StringCollection Refs)
	{
		// Replaces the list rather than appending to it: null entries are skipped and the others
		// are trimmed, so a blank entry adds nothing.
		m_ClParams.ReferencedAssemblies.Clear();
		StringEnumerator enumerator = Refs.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string current = enumerator.Current;
			if (current != null)
			{
				current = current.Trim();
				if (current.Length != 0)
				{
					m_ClParams.ReferencedAssemblies.Add(current);
				}
			}
		}
		GC.KeepAlive(this);
	}

	public StringCollection GetRefs()
	{
		StringCollection stringCollection = new StringCollection();
		StringEnumerator enumerator = m_ClParams.ReferencedAssemblies.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string current = enumerator.Current;
			stringCollection.Add(current);
		}
		GC.KeepAlive(this);
		return stringCollection;
	}

	public void SetCompilerOptions(string Ops)
	{
		m_ClParams.CompilerOptions = Ops;
		GC.KeepAlive(this);
	}

	public string GetCompilerOptions()
	{
		string compilerOptions = m_ClParams.CompilerOptions;
		GC.KeepAlive(this);
		return compilerOptions;
	}

	public string Compile(string SrcCode)
	{
		// The old instance is dropped first, so after a failed compile the field and call methods
		// have no script object.
		m_ScriptObjT = null;
		m_ScriptObj = null;
		StringBuilder stringBuilder = new StringBuilder();
		// Needs a provider from SetLanguage or SetDefaultVbScriptOptions, because m_Cl is null
		// before either has run.
		m_ClRes = m_Cl.CompileAssemblyFromSource(m_ClParams, SrcCode);
		// Only errors are reported, and warnings are ignored. An empty result means success, and
		// each message ends in CRLF, so two errors give two lines.
		if (m_ClRes.Errors.HasErrors)
		{
			int num = 0;
			int count = m_ClRes.Errors.Count;
			if (0 < count)
			{
				do
				{
					stringBuilder.Append(m_ClRes.Errors[num].ToString());
					stringBuilder.Append("\r\n");
					num++;
				}
				while (num < count);
			}
		}
		string result = stringBuilder.ToString();
		GC.KeepAlive(this);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsCompiled()
	{
		// Returns true after any Compile, even one that failed; CreateInstance checks the errors
		// itself.
		return m_ClRes != null;
	}

	public void CreateInstance(string TypeName)
	{
		System.CodeDom.Compiler.CompilerResults clRes = m_ClRes;
		if (clRes != null && !clRes.Errors.HasErrors)
		{
			// A type name that isn't found gives null here and on the next line rather than
			// throwing, and the later field and call methods then fail.
			m_ScriptObjT = m_ClRes.CompiledAssembly.GetType(TypeName, false);
			m_ScriptObj = m_ClRes.CompiledAssembly.CreateInstance(TypeName);
			GC.KeepAlive(this);
			return;
		}
		throw new Exception("Compile before run!");
	}

	public void SetFieldValue(string FieldName, object Value)
	{
		m_ScriptObjT.GetField(FieldName).SetValue(m_ScriptObj, Value);
		GC.KeepAlive(this);
	}

	public object GetFieldValue(string FieldName)
	{
		object value = m_ScriptObjT.GetField(FieldName).GetValue(m_ScriptObj);
		GC.KeepAlive(this);
		return value;
	}

	public object CallFunction(string Name, object[] Params)
	{
		// GetMethod finds public methods only and throws if the name is overloaded; Params must
		// match that method's parameters.
		object result = m_ScriptObjT.GetMethod(Name).Invoke(m_ScriptObj, Params);
		GC.KeepAlive(this);
		return result;
	}
}

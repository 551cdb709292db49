// Stand-in for the OpenNETCF class library of the handheld, which no registry serves.
// It holds only the members that the reader calls, each handing on to the desktop framework.
using System;
using System.IO;

namespace OpenNETCF.Diagnostics
{
	// Imported by frmMain; nothing in it is called.
}

namespace OpenNETCF.Win32
{
	/// <summary>
	/// Kinds of registry values; the numbers are those of Microsoft.Win32.RegistryValueKind.
	/// </summary>
	public enum RegistryValueKind
	{
		String = 1,
		DWord = 4
	}

	/// <summary>
	/// The registry's root keys.
	/// </summary>
	public sealed class Registry
	{
		public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
	}

	/// <summary>
	/// A registry key, handing each call on to the desktop's key.
	/// </summary>
	public sealed class RegistryKey
	{
		private Microsoft.Win32.RegistryKey m_key;

		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			m_key = key;
		}

		private static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
		{
			return (key == null) ? null : new RegistryKey(key);
		}

		public RegistryKey OpenSubKey(string name)
		{
			return Wrap(m_key.OpenSubKey(name));
		}

		public RegistryKey OpenSubKey(string name, bool writable)
		{
			return Wrap(m_key.OpenSubKey(name, writable));
		}

		public RegistryKey CreateSubKey(string subkey)
		{
			return Wrap(m_key.CreateSubKey(subkey));
		}

		public RegistryKey CreateSubKey(string subkey, bool writable)
		{
			return Wrap(m_key.CreateSubKey(subkey, writable));
		}

		public object GetValue(string name)
		{
			return m_key.GetValue(name);
		}

		public object GetValue(string name, object defaultValue)
		{
			return m_key.GetValue(name, defaultValue);
		}

		public void SetValue(string name, object value)
		{
			m_key.SetValue(name, value);
		}

		public void SetValue(string name, object value, RegistryValueKind valueKind)
		{
			m_key.SetValue(name, value, (Microsoft.Win32.RegistryValueKind)valueKind);
		}

		public void Close()
		{
			m_key.Close();
		}
	}
}

namespace OpenNETCF.Windows.Forms
{
	/// <summary>
	/// The clipboard's text, through the desktop's clipboard.
	/// </summary>
	public sealed class Clipboard
	{
		public static void SetText(string text)
		{
			System.Windows.Forms.Clipboard.SetText(text);
		}

		public static string GetText()
		{
			return System.Windows.Forms.Clipboard.GetText();
		}

		public static bool ContainsText()
		{
			return System.Windows.Forms.Clipboard.ContainsText();
		}
	}

	/// <summary>
	/// Shows a help page. The handheld's \Windows\ folder is the program's folder here, and the
	/// page is handed to the system shell through the reader's Process.
	/// </summary>
	public sealed class Help
	{
		public static void ShowHelp(System.Windows.Forms.Control parent, string url)
		{
			if(url.StartsWith("\\Windows\\"))
			{
				url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url.Substring("\\Windows\\".Length));
			}
			RSSReader.Classes.Process.Start(url);
		}
	}

	/// <summary>
	/// Border styles of TextBoxEx.
	/// </summary>
	public enum TextBoxStyle
	{
		Default
	}

	/// <summary>
	/// The handheld's extended text box; its Style is kept and the rest is the desktop's TextBox.
	/// </summary>
	public class TextBoxEx : System.Windows.Forms.TextBox
	{
		private TextBoxStyle m_style = TextBoxStyle.Default;

		public TextBoxStyle Style
		{
			get { return m_style; }
			set { m_style = value; }
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DalbeMex.RSS;
using RSSReader.Classes;
using RSSReader.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RSSReader.Tests
{
	/// <summary>
	/// Shared steps of the tests: a fresh program folder and settings, the program's private
	/// members, and answers to the modal dialogs that a handler opens.
	/// </summary>
	public static class Reader
	{
		public static readonly string Root = RSSFeedStore.GetRootLocation().Replace('\\', '/');
		public static readonly string Cache = Root + "Cache/";

		/// <summary>
		/// Removes what the program wrote beside itself and its settings, as before a first run.
		/// </summary>
		public static void Reset()
		{
			File.Delete(Root + "FeedDefs.xml");
			if(Directory.Exists(Cache))
			{
				Directory.Delete(Cache, true);
			}
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\SolroDex", false);
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\TestCo", false);
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch(TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		/// <summary>
		/// Writes FeedDefs.xml with the given name and URL pairs, through the program's own classes.
		/// </summary>
		public static void SeedFeeds(params string[] nameAndUrl)
		{
			File.Delete(Root + "FeedDefs.xml");
			FeedDefs defs = new FeedDefs();
			for(int i = 0; i < nameAndUrl.Length; i += 2)
			{
				FeedDef def = new FeedDef();
				def.FeedName = nameAndUrl[i];
				def.FeedURL = nameAndUrl[i + 1];
				defs.feed.Add(def);
			}
			defs.Serialize(Root + "FeedDefs.xml");
		}

		/// <summary>
		/// An RSS 2.0 file, its declaration alone on the first line; items are title and RFC 822 date pairs.
		/// </summary>
		public static string Rss(params string[] titleAndDate)
		{
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<rss version=\"2.0\"><channel><title>Test Channel</title><link>http://127.0.0.1/</link><description>About tests</description><language>en</language>");
			for(int i = 0; i < titleAndDate.Length; i += 2)
			{
				sb.Append("<item><title>" + titleAndDate[i] + "</title><link>http://127.0.0.1/" + i + "</link><description>&lt;b&gt;Body of " + titleAndDate[i] + "&lt;/b&gt;</description><pubDate>" + titleAndDate[i + 1] + "</pubDate></item>");
			}
			return sb.Append("</channel></rss>").ToString();
		}

		public static string Date(TimeSpan ago)
		{
			return (DateTime.UtcNow - ago).ToString("ddd, dd MMM yyyy HH:mm:ss 'GMT'", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Opens the main window as Main does and waits for its startup tasks.
		/// </summary>
		public static frmMain Start(Dialogs dialogs)
		{
			frmMain main = new frmMain();
			main.Show();
			dialogs.PumpUntil(delegate { return Get<Configuration>(main, "config") != null && Get<TextBox>(main, "txtStatus").Text == "Ready"; });
			return main;
		}

		public static string[] ListedTitles(frmMain main)
		{
			ListView list = Get<ListView>(main, "lstvwArticles");
			string[] titles = new string[list.Items.Count];
			for(int i = 0; i < titles.Length; i++)
			{
				titles[i] = list.Items[i].Text;
			}
			return titles;
		}
	}

	/// <summary>
	/// Answers the modal dialogs opened on this thread, from a timer that ticks inside their
	/// message loop: a message box is recorded as "caption: text" and answered with the button
	/// named by Answer (or its first button); any other dialog is handed to Handle, or closed.
	/// </summary>
	public sealed class Dialogs : IDisposable
	{
		public readonly List<string> Seen = new List<string>();
		public string Answer = "Yes";
		public Action<Form> Handle;
		private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
		private readonly List<Form> m_answered = new List<Form>();

		public Dialogs()
		{
			m_timer.Interval = 30;
			m_timer.Tick += new EventHandler(this.Tick);
			m_timer.Enabled = true;
		}

		private void Tick(object sender, EventArgs e)
		{
			foreach(Form form in ToArray())
			{
				if(form.Modal && form.Visible && !m_answered.Contains(form))
				{
					m_answered.Add(form);
					form.BeginInvoke(new MethodInvoker(delegate { Reply(form); }));
				}
			}
		}

		private void Reply(Form form)
		{
			FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			if(text == null)
			{
				if(Handle != null)
				{
					Handle(form);
				}
				else
				{
					form.Close();
				}
				return;
			}
			Seen.Add(form.Text + ": " + text.GetValue(form));
			Button choice = null;
			foreach(Control c in form.Controls)
			{
				if(c is Button && (choice == null || c.Text == Answer))
				{
					choice = (Button)c;
				}
			}
			choice.PerformClick();
		}

		private static Form[] ToArray()
		{
			Form[] forms = new Form[Application.OpenForms.Count];
			((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
			return forms;
		}

		public void PumpUntil(Func<bool> done)
		{
			DateTime limit = DateTime.Now.AddSeconds(20);
			while(!done())
			{
				Assert.True(DateTime.Now < limit, "timed out; dialogs seen: " + string.Join(" | ", Seen.ToArray()));
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			m_timer.Dispose();
			foreach(Form form in ToArray())
			{
				form.Dispose();
			}
		}
	}

	/// <summary>
	/// Stands in for the desktop's opener: a script named xdg-open, first on the PATH, that
	/// notes each file it is given.
	/// </summary>
	public static class Opener
	{
		private static readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "rsstogo-opener");
		public static readonly string Log = Path.Combine(m_strFolder, "opened.log");

		static Opener()
		{
			Directory.CreateDirectory(m_strFolder);
			File.WriteAllText(Path.Combine(m_strFolder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + Log + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(m_strFolder, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", m_strFolder + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public static void Clear()
		{
			File.Delete(Log);
		}

		/// <summary>
		/// Waits for the opener to be given a file, and returns the file's name.
		/// </summary>
		public static string Opened(Dialogs dialogs)
		{
			dialogs.PumpUntil(delegate { return File.Exists(Log) && File.ReadAllText(Log).EndsWith("\n"); });
			return File.ReadAllText(Log).Trim();
		}
	}

	/// <summary>
	/// Serves one feed over HTTP on this machine; any path but /missing gets it.
	/// </summary>
	public sealed class FeedServer : IDisposable
	{
		public readonly string Url;
		public string Content;
		private readonly HttpListener m_listener = new HttpListener();

		public FeedServer(string content)
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			Content = content;
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			Thread thread = new Thread(this.Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Serve()
		{
			try
			{
				while(true)
				{
					HttpListenerContext context = m_listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes(Content);
					if(context.Request.Url.AbsolutePath == "/missing")
					{
						context.Response.StatusCode = 404;
						body = new byte[0];
					}
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch(Exception)
			{
				// The listener was stopped.
			}
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}
}

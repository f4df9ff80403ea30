// Test-only stand-in for WPF's XamlWriter, for the inline elements that tested classes save (see PresentationFramework.csproj).
using System.IO;
using System.Windows.Documents;
using System.Xml;

namespace System.Windows.Markup
{
	public static class XamlWriter
	{
		/// <summary>
		/// Writes the element with its locally set properties as attributes and a run's text as content.
		/// </summary>
		public static string Save(object obj)
		{
			var text = new StringWriter();
			using (var xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				xml.WriteStartElement(obj.GetType().Name, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
				var local = ((DependencyObject)obj).GetLocalValueEnumerator();
				while (local.MoveNext())
					xml.WriteAttributeString(local.Current.Property.Name, local.Current.Value.ToString());
				if (obj is Run run)
				{
					xml.WriteAttributeString("xml", "space", null, "preserve");
					xml.WriteString(run.Text);
				}
				xml.WriteEndElement();
			}
			return text.ToString();
		}
	}
}

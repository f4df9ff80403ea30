/*
 * Builds a wrapping WPF TextBlock from a news body, turning each "[text](url)" style segment into
 * a Hyperlink that opens through UrlHelper and keeping the rest as plain runs.
 */
using Common;
using Common.Helpers;
using ZenreVex.ParseAndProcess.Parsers;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.NewsFeed
{
	public class NewsFeedBodyConverter : MarkupConverter
	{
		public override object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			string body = (string)value;

			// A null body still yields a wrapping TextBlock instead of failing on the Contains
			// check below.
			if ( body == null )
			{
				return new TextBlock { Text = body, TextWrapping = System.Windows.TextWrapping.Wrap };
			}

			if ( body.Contains( "[" ) )
			{
				TextBlock tb = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };

				MapBodyToInlinesList( body ).ForEach( x => tb.Inlines.Add( x ) );

				return tb;
			}

			return new TextBlock { Text = body, TextWrapping = System.Windows.TextWrapping.Wrap };
		}

		private IEnumerable<Inline> MapBodyToInlinesList( string body )
		{
			foreach ( string str in body.Split( '[' ) )
			{
				if ( !str.Contains( "]" ) )
				{
					yield return new Run( str );

					continue;
				}

				StringReader sr = new StringReader( str );

				string linkText = sr.ReadUntil( ']' );
				// After the link text, this skips the "]", any spaces and one more character,
				// which is the "(" in the expected form, then reads the address up to ")".
				string link = sr.Skip( 1 ).SkipSpaces().Skip( 1 ).ReadUntil( ')' );
				string remainString = sr.Skip( 1 ).ReadToEnd();

				if ( link != null )
				{
					Hyperlink hl = new Hyperlink( new Run( linkText ) ) { NavigateUri = new Uri( link ) };
					hl.RequestNavigate += ( s, e ) =>
					{
						UrlHelper.OpenUrl( link );
					};

					yield return hl;
				}
				else
				{
					yield return new Run( linkText );
				}

				if ( remainString != null )
				{
					yield return new Run( remainString );
				}
			}
		}
	}
}

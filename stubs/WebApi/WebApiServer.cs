// Stand-in for the game's web API (the "<name>.php" scripts behind NetworkManager): answers XML from each user's posted data.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class WebApiServer
{
	private HttpListener m_listener;
	private readonly object m_lock = new object();
	private Dictionary<string, Dictionary<string, string>> m_users = new Dictionary<string, Dictionary<string, string>>();	// userkey -> stored fields
	private Dictionary<string, string> m_deviceUser = new Dictionary<string, string>();		// device id -> userkey
	private HashSet<string> m_sessions = new HashSet<string>();
	private int m_memberNo = 1000;

	public string version = "1.0.0";
	// Makes the next answer faulty, as a broken server would: "badxml", "slow" (past the client's 10 s wait) or "code:<n>".
	public string nextFault;

	public void Start( string prefix )
	{
		m_listener = new HttpListener();
		m_listener.Prefixes.Add( prefix );
		m_listener.Start();
		Task.Run( Loop );
	}

	public void Stop()
	{
		try { m_listener.Close(); } catch( Exception ) { }
	}

	// A copy of the fields stored for a user, null when the key is unknown.
	public Dictionary<string, string> GetUser( string userKey )
	{
		lock( m_lock )
		{
			Dictionary<string, string> user;
			return m_users.TryGetValue( userKey, out user ) ? new Dictionary<string, string>( user ) : null;
		}
	}

	private async Task Loop()
	{
		while( m_listener.IsListening )
		{
			HttpListenerContext context;
			try { context = await m_listener.GetContextAsync(); }
			catch( Exception ) { return; }
			_ = Task.Run( () => Handle( context ) );
		}
	}

	private void Handle( HttpListenerContext context )
	{
		try
		{
			string body = new System.IO.StreamReader( context.Request.InputStream ).ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach( string pair in body.Split( '&', StringSplitOptions.RemoveEmptyEntries ) )
			{
				int eq = pair.IndexOf( '=' );
				string key = Uri.UnescapeDataString( eq < 0 ? pair : pair.Substring( 0, eq ) );
				form[ key ] = ( eq < 0 ) ? "" : Uri.UnescapeDataString( pair.Substring( eq + 1 ).Replace( '+', ' ' ) );
			}
			string name = context.Request.Url.Segments[ context.Request.Url.Segments.Length - 1 ];

			string fault = Interlocked.Exchange( ref nextFault, null );
			if( fault == "slow" )
				Thread.Sleep( 12000 );

			string session;
			if( form.TryGetValue( "PS", out session ) == false || m_sessions.Contains( session ) == false )
			{
				session = "sess" + Guid.NewGuid().ToString( "N" );
				lock( m_lock ) m_sessions.Add( session );
				context.Response.Headers.Add( "Set-Cookie", session );
			}

			StringBuilder xml = new StringBuilder();
			int code = Answer( name, form, xml );
			if( code == 404 )
			{
				context.Response.StatusCode = 404;
				Write( context, "<html>Not Found</html>" );
				return;
			}
			if( fault != null && fault.StartsWith( "code:" ) )
				code = int.Parse( fault.Substring( 5 ) );
			string text = "<response><code>" + code + "</code>" + xml + "</response>";
			Write( context, fault == "badxml" ? "Warning: mysql error in " + name + text.Substring( 10 ) : text );
		}
		catch( Exception ) { }
	}

	private static void Write( HttpListenerContext context, string text )
	{
		byte[] data = Encoding.UTF8.GetBytes( text );
		context.Response.ContentType = "text/xml; charset=utf-8";
		context.Response.OutputStream.Write( data, 0, data.Length );
		context.Response.Close();
	}

	// Fills xml after <code> and returns the code: 0 ok, -1 unknown user, -2 posted data older than stored.
	private int Answer( string name, Dictionary<string, string> form, StringBuilder xml )
	{
		lock( m_lock )
		{
			if( name == "version.php" )
			{
				xml.Append( Element( "version", version ) );
				return 0;
			}

			Dictionary<string, string> user;
			if( name == "login.php" )
			{
				string device = form.ContainsKey( "deviceid" ) ? form[ "deviceid" ] : "";
				string userKey;
				if( m_deviceUser.TryGetValue( device, out userKey ) == false )
				{
					userKey = Guid.NewGuid().ToString( "N" );
					m_deviceUser[ device ] = userKey;
					m_users[ userKey ] = new Dictionary<string, string> { { "ts", "0" }, { "memberno", "" + ( ++m_memberNo ) } };
				}
				user = m_users[ userKey ];
				xml.Append( Element( "userkey", userKey ) ).Append( Element( "memberno", user[ "memberno" ] ) );
				xml.Append( Element( "logger", "1" ) ).Append( Element( "guest", "1" ) ).Append( Element( "ts", user[ "ts" ] ) );
				// A device whose data was reset (ts -1) gets the fields its saves stored, if any.
				if( form.ContainsKey( "ts" ) && form[ "ts" ] == "-1" )
				{
					StringBuilder data = new StringBuilder();
					foreach( KeyValuePair<string, string> field in user )
					{
						if( field.Key != "ts" && field.Key != "memberno" && field.Key != "logcount" && field.Key != "friends" )
							data.Append( Element( field.Key, field.Value ) );
					}
					if( data.Length > 0 )
						xml.Append( "<userdata>" ).Append( data ).Append( "</userdata>" );
				}
				return 0;
			}

			if( name != "saveuserdata.php" && name != "saveuserstage.php" && name != "saveactionlog.php" && name != "getfriend.php" )
				return 404;
			if( form.ContainsKey( "userkey" ) == false || m_users.TryGetValue( form[ "userkey" ], out user ) == false )
				return -1;

			int ts = int.Parse( user[ "ts" ] );
			int postedTs = form.ContainsKey( "ts" ) ? int.Parse( form[ "ts" ] ) : 0;
			if( name == "getfriend.php" )
			{
				xml.Append( "<friends>" ).Append( user.ContainsKey( "friends" ) ? user[ "friends" ] : "" ).Append( "</friends>" );
			}
			else if( name == "saveactionlog.php" )
			{
				int count = user.ContainsKey( "logcount" ) ? int.Parse( user[ "logcount" ] ) : 0;
				user[ "logcount" ] = "" + ( count + int.Parse( form[ "count" ] ) );
			}
			else if( postedTs < ts )
			{
				xml.Append( Element( "ts", "" + ts ) );
				return -2;
			}
			else
			{
				foreach( KeyValuePair<string, string> field in form )
				{
					if( field.Key != "userkey" && field.Key != "ts" && field.Key != "PS" )
						user[ field.Key ] = field.Value;
				}
				ts = Math.Max( ts + 1, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() );
				user[ "ts" ] = "" + ts;
			}
			xml.Append( Element( "ts", "" + ts ) );
			return 0;
		}
	}

	private static string Element( string name, string value )
	{
		return "<" + name + ">" + SecurityElement.Escape( value ) + "</" + name + ">";
	}
}

// Stand-in for the game's web API host: serves WebApiServer at NetworkManager's LocalTestServer URL until killed.
using System;
using System.Threading;

public static class Program
{
	public static void Main( string[] args )
	{
		string prefix = ( args.Length > 0 ) ? args[ 0 ] : "http://localhost/htdocs/gamepvp/";
		WebApiServer server = new WebApiServer();
		server.Start( prefix );
		Console.WriteLine( "WebApi listening on " + prefix );
		Thread.Sleep( Timeout.Infinite );
	}
}

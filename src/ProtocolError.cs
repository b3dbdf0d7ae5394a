// Why a web API call failed: NetworkManagerBase sets it, ProtocolManager hands it to the callbacks.
public enum ProtocolError
{
	None,
	Err_WWWErr,			// HTTP or connection error
	Err_WWWXml,			// answer is not readable XML
	Err_TimeOut,		// no answer within the wait time
	Err_ResponseFail,	// the server answered an error code
}

// Result passed as int ret to the callbacks of ProtocolManager's web API calls.
public enum ProtocolState
{
	Ok,
	Error,
}

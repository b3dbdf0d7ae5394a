// Stand-in for the ad service (AdwareManager): no ad is shown; every request reports the ad as watched.
public class AdwareManager
{
	public enum AdResult { RewardOk, Failed }
	public delegate void Callback( AdResult ret, string errMsg );

	private static AdwareManager m_inst = null;
	public static AdwareManager Inst { get { if( m_inst == null ) m_inst = new AdwareManager(); return m_inst; } }

	public void OnClickedShowAd( Callback callback ) { callback( AdResult.RewardOk, string.Empty ); }
}

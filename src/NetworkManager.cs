/*
 * Chooses the game server and adds session fields to each request before the base class's send
 * coroutine takes over. GameServerType indexes four parallel tables: request URL, version-check
 * URL, display name and multi index. The enum order and the order of each array must therefore
 * match, and Awake logs when the URL or name table length differs from Max. Inst finds or creates
 * the single component, while Awake claims the slot if it is still free. Send adds userkey and ts,
 * SendLogin adds only ts, and SendGetVersion adds neither; each then passes the message to
 * SendToURL with the matching base URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : NetworkManagerBase
{
    private static NetworkManager m_instance = null;

    /// <summary>
    /// LocalTestServer through ReleaseChina are 0 to 6 and index every table below, so the server
    /// properties must not be read while the type is None (-1) or Max (7).
    /// </summary>
    public enum GameServerType
    {
        None = -1,
        LocalTestServer,    //LocalTestServer
        TServer,            //TServer
        QA,                 //QA Server
        Review,             //Review Server
        Release,            //Release Server
        QAChina,			//China QA Server
        ReleaseChina,
        Max,
    }

    private bool showServerTypeCheck = false;

    /// <summary>
    /// Entries run in enum order; the QA and Release slots hold the same address.
    /// </summary>
    private string[] m_serverURL = new string[] {
        "http://localhost/htdocs/gamepvp/",		//LocalTestServer
		"http://203.0.113.10/gamepvp/",				    	//TServer
		"http://live.game.example/gamepvp/",				    		//QA
		"http://review.game.example/gamepvp/",     		//Review
		"http://live.game.example/gamepvp/", 				//Release
		"http://203.0.113.20/gamepvp/",					//ChinaQA
        "http://203.0.113.21/gamepvp/",					//ChinaRelease
    };
    /// <summary>
    /// Version checks use this table, which differs from m_serverURL only in the Review slot.
    /// </summary>
    private string[] m_serverURLGetVersion = new string[] {
        "http://localhost/htdocs/gamepvp/",		                //LocalTestServer
		"http://203.0.113.10/gamepvp/",				    	//TServer
		"http://live.game.example/gamepvp/",     			//QA
		"http://live.game.example/gamepvp/",     			//Review
		"http://live.game.example/gamepvp/", 				//Release
		"http://203.0.113.20/gamepvp/",					    //ChinaQA
		"http://203.0.113.21/gamepvp/",					    //ChinaRelease
    };

    private string[] m_serverType = new string[] {
        "LocalHost",	//LocalTestServer
		        "TServer",	//TServer
		        "QA",		//QA	
		        "RV",		//Review
		        "Release",	//Release
		        "QAChina",	//China QA
                "ReleaseChina",
    };

    /// <summary>
    /// Read through ServerMultiIdx; for example, TServer (index 1) gives 20 and QA gives 1.
    /// </summary>
    private int[] m_serverMultiIdx = new int[] {
        10,//LocalTestServer
        20,//TServer
        1,		//QA
        1,		//Review
        1,		//Release
        0,        //China QA
        0,
    };

    /// <summary>
    /// Serialized, so a value set in a scene or prefab overrides the TServer default; ServerType
    /// can also change it at run time.
    /// </summary>
    [SerializeField]
    private GameServerType m_gameServerType = GameServerType.TServer;
    /// <summary>
    /// Awake overwrites whatever is set here with MarketCode.CHINA.
    /// </summary>
    public MarketCode m_marketCode;

    private string m_marketURL = string.Empty;
    private string m_facebookURL = "https://www.facebook.com/examplegames";

    public string m_currUserKey = string.Empty;
    private string m_profileURL = string.Empty;

    public GameServerType ServerType { get { return m_gameServerType; } set { m_gameServerType = value; } }
    /// <summary>
    /// Each lookup casts the enum to an array index; for example, Review (3) returns "RV".
    /// </summary>
    public string ServerName { get { return m_serverType[(int)m_gameServerType]; } }
    public string ServerURLGetVersion { get { return m_serverURLGetVersion[(int)m_gameServerType]; } }
    public string ServerURL { get { return m_serverURL[(int)m_gameServerType]; } }
    public int ServerMultiIdx { get { return m_serverMultiIdx[(int)m_gameServerType]; } }

    public static NetworkManager Inst
    {
        get
        {
            // An existing component in the scene is preferred; a new GameObject named
            // NetworkManager is created, and an error logged, only when none is found.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;

                if (m_instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "NetworkManager";
                    m_instance = go.AddComponent<NetworkManager>();

                    Debug.LogError("Not Find NetworkManager!!! Create!!!!");
                }
            }

            return m_instance;
        }
    }
    public int Market
    {
        get { return (int)m_marketCode; }
    }

    public string MarketURL
    {
        get { return m_marketURL; }
        set { m_marketURL = value; }
    }

    public string FacebookURL
    {
        get { return m_facebookURL; }
    }


    /// <summary>
    /// The getter logs an error on an empty key but still returns it, so Send would post an empty
    /// userkey; isUserKeyEmpty checks the key without logging.
    /// </summary>
    public string userKey
    {
        get
        {
            if (m_currUserKey == string.Empty)
            {
                Debug.LogError("[NetworkManager::UserKey]LoginId Empty!!!!!");
            }
            return m_currUserKey;
        }

        set { m_currUserKey = value; }
    }

    public bool isUserKeyEmpty
    {
        get { return m_currUserKey == string.Empty; }
    }

    public string profileURL
    {
        get { return m_profileURL; }
        set { m_profileURL = value; }
    }

    /// <summary>
    /// True only on an iOS player pointed at the Review server.
    /// </summary>
    public bool isIOSReview
    {
        get
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer && this.ServerType == GameServerType.Review)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }


    // Use this for initialization
    public override void Awake()
    {
        // Base Awake runs first; it is virtual and empty in NetworkManagerBase.
        base.Awake();

        // If Inst has already found or created another component, this one does not replace it.
        if (m_instance == null)
        {
            m_instance = this;
            Debug.Log("NetworkManager Awake!!!");
        }

        // These length checks only log; they do not stop startup.
        if (m_serverURL.Length != (int)(GameServerType.Max))
        {
            Debug.LogError("[Network] Server URL String Length is error : " + m_serverURL.Length + " " + (int)GameServerType.Max);
        }

        if (m_serverType.Length != (int)(GameServerType.Max))
        {
            Debug.LogError("[Network] Server Type String Length is error : " + m_serverType.Length + " " + (int)GameServerType.Max);
        }

        Debug.Log("Server Type : " + ServerType);
        m_marketCode = MarketCode.CHINA;
    }

    /// <summary>
    /// The static reference is cleared only when this is the registered component, so the next Inst
    /// call searches again.
    /// </summary>
    public void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
    }

    /// <summary>
    /// The version request goes to the version-check URL without a user key or timestamp.
    /// </summary>
    public IEnumerator SendGetVersion(Post message, Callback CallbackFunc)
    {
        yield return SendToURL(message, CallbackFunc, ServerURLGetVersion);
    }

    public IEnumerator SendLogin(Post message, Callback CallbackFunc)
    {
        // Login adds only the timestamp, so it can run while the user key is still empty.
        message.AddField("ts", UserData.Inst.timestamp);
        yield return SendToURL(message, CallbackFunc, ServerURL);
    }

    public IEnumerator Send(Post message, Callback CallbackFunc)
    {
        // The fields must be added before SendToURL runs, because SendPacket packs the message
        // into the form there.
        message.AddField("userkey", userKey);
        message.AddField("ts", UserData.Inst.timestamp);
        yield return SendToURL(message, CallbackFunc, ServerURL);
    }
}

/*
 * Runs one HTTP exchange at a time through a Unity coroutine and keeps the outcome in shared
 * fields. SendToURL waits on SendPacket and then passes the response flag to the callback.
 * SendPacket queues behind m_waitingServerResponse, packs the Post, polls the WWW for up to ten
 * seconds, parses the reply as XML, and sorts the server's code into success or failure. After a
 * success m_waitingServerResponse stays set until GetResponseXml clears it, so later packets wait
 * until the result has been read.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

public class NetworkManagerBase : MonoBehaviour
{
    /// <summary>
    /// When true, PackingField sends all parameters as one encrypted field and also logs that
    /// field.
    /// </summary>
    public bool m_encrpyt = false;
    private WWW m_www;
    /// <summary>
    /// Set while a request is in flight and, after a success, until GetResponseXml is called;
    /// SendPacket waits on it.
    /// </summary>
    private bool m_waitingServerResponse;
    /// <summary>
    /// Counts SendPacket calls that have started and not finished, including queued ones; IsWaiting
    /// reports whether it is above zero.
    /// </summary>
    private int m_waitingCount;
    private bool m_success;
    private bool m_response;
    private ProtocolError m_error;
    private int m_errorResponseCode;
    /// <summary>
    /// One document is reused for every reply, so the XML returned by GetResponseXml is replaced by
    /// the next request; the null XmlResolver keeps external resources from being resolved.
    /// </summary>
    private XmlDocument m_xmlDoc = new XmlDocument { XmlResolver = null };

    public bool response
    {
        get { return m_response; }
    }

    public bool IsWaiting
    {
        get { return (m_waitingCount > 0); }
    }

    public virtual void Awake()
    {
    }

    public delegate void Callback(bool response);
    public delegate void CallbackReturn(int ret);

    /// <summary>
    /// The callback gets m_response, which is true whenever a reply arrived without a WWW error or
    /// an XML failure, even if the server code was a failure; check Success or error to tell the
    /// two apart.
    /// </summary>
    public IEnumerator SendToURL(Post message, Callback CallbackFunc, string serverURL)
    {
        yield return StartCoroutine(SendPacket(message, serverURL));
        if (CallbackFunc != null)
        {
            CallbackFunc(m_response);
        }
    }

    public ProtocolError error
    {
        get
        {
            return m_error;
        }
    }

    public int errorResponseCode
    {
        get
        {
            return m_errorResponseCode;
        }
    }

    public IEnumerator SendPacket(Post message, string serverURL, bool zip = false)
    {
        // Counted before queuing, so IsWaiting is already true while this request waits its turn.
        m_waitingCount++;

        bool log = false;
        // Yields one frame at a time until the previous exchange is released, logging once when
        // the wait starts and once when it ends.
        while (true)
        {
            if (m_waitingServerResponse == false) { if (log) { Debug.LogWarning("Wait End!"); } break; }
            if (log == false) { Debug.LogWarning("Wait Request: " + message.GetPHPName()); log = true; }
            yield return null;
        }

        Debug.Log("Request: " + message.GetPHPName() + "?" + message.GetAllParams());
        m_waitingServerResponse = true;
        // The error is reset only after this request owns the slot, so a queued request does not
        // wipe the previous result early.
        m_error = ProtocolError.None;

        m_xmlDoc.RemoveAll();

        // The stored session cookie becomes the PS field; it has to be added before PackingField
        // copies the fields into the form.
        string ps = GameGlobalManager.Instance.GetSessionCookie();
        if (string.IsNullOrEmpty(ps) == false)
        {
            message.SetCookie(ps);
        }

        message.PackingField(m_encrpyt, m_encrpyt);
        m_www = message.Send(serverURL, zip);

        // Polls once per frame until the WWW is done or RealTime.time passes startTime plus 10;
        // for example, a request started at 100.0 stops waiting by 110.0.
        float startTime = RealTime.time;
        do
        {
            yield return null;
        } while (m_www.isDone == false && ((startTime + 10f) > RealTime.time));

        // On timeout the WWW is disposed and nulled, which sends control to the Err_TimeOut branch
        // below.
        if (m_www.isDone == false)
        {
            Debug.Log("[Network] TimeOut!!");
            m_www.Dispose();
            m_www = null;
        }

        if (m_www != null)
        {
            string response = "";

            if (m_www.text != null)
            {
                response = m_www.text.Trim();
            }
            else
            {
                m_success = false;
                m_waitingServerResponse = false;
            }

            // Set before the checks; only a WWW error or unparsable XML clears it.
            m_response = true;

            if (m_www.error != null)
            {
                Debug.LogError(string.Format("[Network] Network Failed {0}:{1}", ProtocolError.Err_WWWErr, m_www.error));
                m_error = ProtocolError.Err_WWWErr;
                m_response = false;
                m_success = false;
                m_waitingServerResponse = false;
            }
            else if (response != "")
            {
                bool xmlLoaded = false;
                Debug.Log("Response: " + response);
                try
                {
                    m_xmlDoc.LoadXml(response);
                    xmlLoaded = true;
                }
                catch { xmlLoaded = false; }

                if (xmlLoaded == true)
                {
                    // The cookie is stored only when the reply parsed as XML.
                    if (m_www.responseHeaders.ContainsKey("SET-COOKIE") == true)
                    {
                        string receivedCookie = m_www.responseHeaders["SET-COOKIE"];
                        Debug.Log("Cookie received");
                        GameGlobalManager.Instance.SetSessionCookie(receivedCookie);
                    }

                    int code = m_xmlDoc.GetInnerValue("response/code").ToInt();

                    m_waitingServerResponse = false;

                    // Only these listed codes are failures and go to ResponseFail; any other
                    // value, including other negative codes, counts as success.
                    if (code == -14 ||
                        code == -13 ||
                        code == -9 ||
                        code == -7 ||
                        code == -5 ||
                        code == -4 ||
                        code == -3 ||
                        code == -1 ||
                        code == -9999)
                    {
                        ResponseFail(code);
                        m_success = false;
                    }
                    else
                    {
                        m_success = true;
                        // A success keeps the slot held so the caller can read the XML;
                        // GetResponseXml releases it.
                        m_waitingServerResponse = true;
                    }
                }
                else
                {
                    Debug.LogError("[Network] m_xmlDoc.LoadXml is Error!!");
                    m_error = ProtocolError.Err_WWWXml;
                    m_response = false;
                    m_success = false;
                    m_waitingServerResponse = false;
                }
            }

            // Disposed only after the text and headers have been read from it above.
            m_www.Dispose();
            m_www = null;
        }
        else
        {
            Debug.LogError(string.Format("[Network] Network Failed {0}", ProtocolError.Err_TimeOut));
            m_error = ProtocolError.Err_TimeOut;
            m_response = false;
            m_success = false;
            m_waitingServerResponse = false;
        }

        // Reached on every path, including timeout and failure, so the count drops once per call.
        m_waitingCount--;
    }

    /// <summary>
    /// m_errorResponseCode is set only here, so after later successes it still holds the last
    /// failure code.
    /// </summary>
    public void ResponseFail(int code)
    {
        m_error = ProtocolError.Err_ResponseFail;
        m_errorResponseCode = code;
        Debug.LogError(string.Format("[Network] Network Failed {0}:{1}", ProtocolError.Err_ResponseFail, code));
    }

    public bool WaitingResponse()
    {
        if (m_waitingServerResponse)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports a success once: the flag is cleared when read, so a second call returns false until
    /// another request succeeds.
    /// </summary>
    public bool Success()
    {
        if (m_success)
        {
            m_success = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Releases the request slot and lets queued SendPacket calls proceed; call it after a success,
    /// whether or not the XML is needed.
    /// </summary>
    public XmlDocument GetResponseXml()
    {
        m_waitingServerResponse = false;
        return m_xmlDoc;
    }
}

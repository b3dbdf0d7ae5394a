/*
 * Collects request parameters as ordered key/value pairs and turns them into a Unity WWW request
 * for a script name appended to a base URL. Fields are added first; PackingField then copies them
 * into the form that Send posts, either as they are or as a single "a" field produced by
 * Encrypt.AESEnc. Fields added after packing do not reach the form. GetAllParams renders the same
 * list as a query string, used for logs and by SendGetMethod.
 */
using System.Collections.Generic;
using UnityEngine;

public class Post
{
    private struct Param
    {
        public string Key;
        public string Value;

        public Param(string k, string v)
        {
            Key = k;
            Value = v;
        }
    }

    private string m_phpName;
    private WWWForm m_form = new WWWForm();
    private bool m_setCookie;
    private List<Param> m_param = new List<Param>();

    public Post(string phpName)
    {
        m_phpName = phpName;
    }
    public string GetPHPName()
    {
        return m_phpName;
    }

    public void AddField(string fieldName, bool value)
    {
        // Booleans are sent as "1" or "0".
        m_param.Add(new Param(fieldName, (value ? "1" : "0")));
    }

    public void AddField(string fieldName, int value)
    {
        m_param.Add(new Param(fieldName, "" + value));
    }

    public void AddField(string fieldName, long value)
    {
        m_param.Add(new Param(fieldName, "" + value));
    }

    public void AddField(string fieldName, float value)
    {
        // String concatenation formats the float with the current culture.
        m_param.Add(new Param(fieldName, "" + value));
    }

    public void AddField(string fieldName, string value)
    {
        m_param.Add(new Param(fieldName, value));
    }

    /// <summary>
    /// Joins the pairs as key=value with "&amp;" in insertion order, keeping duplicates and
    /// applying no URL encoding; for example, ts=5 and PS=x give "ts=5&amp;PS=x", and an empty list
    /// gives an empty string.
    /// </summary>
    public string GetAllParams()
    {
        string inf = string.Empty;

        bool first = true;
        foreach (var param in m_param)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                inf += "&";
            }

            inf += (param.Key + "=" + param.Value);
        }

        return inf;
    }

    /// <summary>
    /// Call this once, after every field is added; a second call would add the fields to the form
    /// again.
    /// </summary>
    public void PackingField(bool encrypt, bool showEncryptedParam)
    {
        if (encrypt)
        {
            string originData = GetAllParams();
            string encryptData = Encrypt.AESEnc(originData);

            if (showEncryptedParam)
            {
                Debug.Log("a=" + encryptData);
            }

            m_form.AddField("a", encryptData);
        }
        else
        {
            foreach (var param in m_param)
            {
                m_form.AddField(param.Key, param.Value);
            }
        }
    }

    public WWW Send(string serverURL, bool zip)
    {
        // With no form data the request is a plain GET to the base URL plus the script name.
        if (m_form.data.Length == 0)
            return new WWW(serverURL + m_phpName);

        if (zip == true)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Accept-Encoding", "bzip2");
            return new WWW(serverURL + m_phpName, m_form.data, header);
        }

        return new WWW(serverURL + m_phpName, m_form);
    }


    /// <summary>
    /// Puts a slash between base URL and script name, which Send does not, and sends the parameters
    /// unpacked and unencrypted in the query string.
    /// </summary>
    public WWW SendGetMethod(string serverURL)
    {
        return new WWW(serverURL + "/" + this.GetPHPName() + "?" + this.GetAllParams());
    }

    public void SetCookie(string ps)
    {
        // m_setCookie keeps PS from being added twice if the same Post is sent again.
        if (m_setCookie == false)
        {
            AddField("PS", ps);
            m_setCookie = true;
        }
    }
}

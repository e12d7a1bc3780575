/*
 * Runs the client side of a Socket.IO chat. It opens one connection and logs the player in on
 * connect. It sends general, guild, channel-change and spell-summon messages, and turns incoming
 * events into TextMeshPro rich-text lines. Those lines go into two bounded buffers, one for
 * general chat and one for the guild. Each addition fires the one registered callback for that
 * buffer, plus an optional notify callback that receives the line itself, and UI code then pulls a
 * whole buffer as one newline-joined string. intChat must run before any send; onLogOut closes the
 * connection and lets intChat run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP.SocketIO;
using LitJson;
using TMPro;

public class FChat : MonoBehaviour
{
    /// <summary>
    /// Set to true only when a messageserver event arrives, and to false on disconnect, error or
    /// logout; UI code checks it before sending.
    /// </summary>
    public bool isConnected { get; set; }
    /// <summary>
    /// intChat replaces this with PlayerStatus.chat_server before any connection is made, so this
    /// starting value is never used to connect.
    /// </summary>
    string url = "http://192.168.43.227";
    int port = 8181;
    /// <summary>
    /// General lines are kept first-in first-out so the oldest drops first; guild lines use a List
    /// so the history event can clear and rebuild it.
    /// </summary>
    Queue<string> arrayNormal = new Queue<string>();
    List<string> arrayGuild = new List<string>();
    /// <summary>
    /// This cap is shared by both buffers; AddMessge shows how many lines are actually kept.
    /// </summary>
    int maxNormalChatSize = 50;
    /// <summary>
    /// Starts at channel 1 and changes only from the room field of messageserver events.
    /// </summary>
    int currentChannel = 1;

    Socket SocketIO;
    SocketManager manager;
    private bool alreadyloaded;

    void Start()
    {
    }

    /// <summary>
    /// Each slot holds one callback: a register call replaces the previous delegate, and passing
    /// null clears it.
    /// </summary>
    System.Action normalCb;
    System.Action channelChangeCb;
    System.Action guildCb;
    System.Action<string> notifyCallback;

    public void registerNotify(System.Action<string> pNotify)
    {
        notifyCallback = pNotify;
    }

    /// <summary>
    /// The alreadyloaded guard makes repeated calls keep one manager; only onLogOut clears the
    /// flag.
    /// </summary>
    public void intChat()
    {
        if(alreadyloaded)
        {
            Debug.Log("already chat loaded");
            return;
        }
        alreadyloaded = true;

        url = PlayerStatus.chat_server;

        // create a SocketOptions parameter
        SocketOptions options = new SocketOptions();
        options.AutoConnect = true;

        //create socket io manager
        manager = new SocketManager(new Uri( url+"/socket.io/"), options);
        SocketIO = manager.Socket;
        
        //Set up socket events
        SocketIO.On(SocketIOEventTypes.Connect, OnConnected);
        SocketIO.On(SocketIOEventTypes.Disconnect, OnDisconnect);
        // Custom event names must match the names the server emits exactly. Most handlers below
        // parse the packet as a JSON array and read the data object in its second element.
        SocketIO.On("joined", OnJoined);
        SocketIO.On("join", OnJoin);
        SocketIO.On("messageserver", OnMessageServer);
        SocketIO.On("message", OnMessage);
        SocketIO.On("eventspell_msg", OnEventSpellMessage);
        SocketIO.On("joinguild", OnJoinGuild);
        SocketIO.On("noguild", OnNoGuild);
        SocketIO.On("guildMessage", OnGuildMessage);
        SocketIO.On("guildMessageOld", OnGuildMessageOld);
        SocketIO.On(SocketIOEventTypes.Error, OnError);

        manager.Open();
    }

    /// <summary>
    /// The flags are reset only after Close returns. If Close throws, for example because intChat
    /// never ran, the exception is logged and the flags keep their values.
    /// </summary>
    public void onLogOut()
    {
        try
        {
            SocketIO.Manager.Close();
            alreadyloaded = false;
            isConnected = false;
            isErrorAdded = false;
        }
        catch(Exception ex)
        {
            Debug.Log("ex: " + ex.Message);
        }
    }

    public void NotifyNewMessage(string pMsg)
    {
        if(notifyCallback != null)
        {
            notifyCallback(pMsg);
        }
    }

    public int GetCurrentChannel()
    {
        return currentChannel;
    }

    void OnDestroy()
    {
        try
        {
            SocketIO.Manager.Close();
        }
        catch(Exception ex)
        {
            Debug.Log("null socket: ok : " + ex.Message);
        }
    }

    void Update()
    {
       
    }

    /// <summary>
    /// currentChannel is not changed here; it changes only when a messageserver event arrives with
    /// a room value.
    /// </summary>
    public void SendChangeChannel(int c)
    {
        try
        {
            Dictionary<string, string> dics = new Dictionary<string, string>();
            dics.Add("to", "" + c);
            manager.Socket.Emit("channel", dics);
        }
        catch(Exception ex)
        {
            Debug.Log("failed to send: " + ex.Message);
        }
    }

    public void SendMsgGuild(string pMsg)
    {
        try
        {
            Dictionary<string, string> dics = new Dictionary<string, string>();
            dics.Add("msg", pMsg);
            manager.Socket.Emit("guildchat", dics);
        }
        catch (Exception ex)
        {
            Debug.Log("failed to send: " + ex.Message);
        }
    }

    public void SendMsg(string pMsg)
    {
        try
        {
            Dictionary<string, string> dics = new Dictionary<string, string>();
            dics.Add("xx", "xx");
            dics.Add("msg", pMsg);
            manager.Socket.Emit("chatmsg", dics);
        }
        catch (Exception ex)
        {
            Debug.Log("failed to send: " + ex.Message);
        }

    }
    

    /// <summary>
    /// Builds one TextMeshPro rich-text line. It holds the escaped player name underlined in
    /// yellow, the rarity upper-cased in the color that FSpellInfo.GetRarityColor returns, and the
    /// spell name. The spell name is lowercased, passed through EW.GetTagsRemoved, highlighted and
    /// wrapped in a link whose id is the SpellId.
    /// </summary>
    public void SendEventSpellRoll(ArenaSpell pSpell)
    {
        try
        {
            string mMsg = string.Empty;

            string pName = FastDataManager.fastData.PLAYERNAME;

            mMsg = "<u><color=yellow>"+ EscapeRichText(pName) + "</u> has summoned </color> <color="+ FSpellInfo.GetRarityColor(pSpell.Rarity) + ">"+pSpell.Rarity.ToUpper()+"</color> <link="+pSpell.SpellId+"><mark=#CACA00aa> "+EW.GetTagsRemoved(pSpell.SpellName.ToLowerInvariant())+"</mark></link><color=yellow> spell! </color>";

            Dictionary<string, string> dics = new Dictionary<string, string>();
            dics.Add("userName", pName);
            dics.Add("msg", mMsg);

            manager.Socket.Emit("eventspell", dics);
        }
        catch (Exception ex)
        {
            Debug.Log("failed to send: " + ex.Message);
        }
    }

    /// <summary>
    /// Wraps each '&lt;' in noparse tags so TextMeshPro shows it literally instead of starting a
    /// tag; for example "a&lt;b&gt;" becomes "a&lt;noparse&gt;&lt;&lt;/noparse&gt;b&gt;". Null or
    /// empty input is returned unchanged.
    /// </summary>
    private static string EscapeRichText(string pText)
    {
        if (string.IsNullOrEmpty(pText))
        {
            return pText;
        }

        return pText.Replace("<", "<noparse><</noparse>");
    }

    public void registerOnMessageGotNormal(System.Action pac)
    {
        normalCb = pac;
    }

    public void registerOnMessageGotGuild(System.Action pac)
    {
        guildCb = pac;
    }

    public void registerOnChannelChangeNormal(System.Action pac)
    {
        channelChangeCb = pac;
    }

    /// <summary>
    /// Trims before adding, and only when the count already exceeds 50, so the buffer holds at most
    /// 51 lines. With 51 stored, the next message drops the oldest and the count returns to 51.
    /// </summary>
    void AddMessge(string pMsg)
    {
        if(arrayNormal.Count > maxNormalChatSize)
        {
            arrayNormal.Dequeue();
        }

        arrayNormal.Enqueue(pMsg);

        NotifyNewMessage(pMsg);

        BroadCastToCallbacks();
    }

    /// <summary>
    /// FastAdd skips the notify callback, so replayed history does not trigger the popup; the guild
    /// callback still fires for every line.
    /// </summary>
    void AddMessgeGuild(string pMsg, bool FastAdd)
    {
        if (arrayGuild.Count > maxNormalChatSize)
        {
            arrayGuild.RemoveAt(0);
        }

        
        arrayGuild.Add(pMsg);

        if (!FastAdd)
        {
            NotifyNewMessage(pMsg);
        }

        BroadCastToGuild();
    }

    void BroadCastToGuild()
    {
        if (guildCb != null)
        {
            guildCb();
        }
    }

    void BroadCastToCallbacks()
    {
        if(normalCb != null)
        {
            normalCb();
        }
    }


    /// <summary>
    /// Lets OnError post its red line once per run of failures; OnConnected and onLogOut clear it
    /// so the next failure is reported again.
    /// </summary>
    bool isErrorAdded = false;
    #region Event Listeners

    void OnDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnected");
        isConnected = false;

        // The same line goes into both buffers, so the general and guild views each show the
        // disconnect.
        string tmp = "<color=red>Disconnected from the chat server, Reconnecting...</color>";

        AddMessge(tmp);
        AddMessgeGuild(tmp, false);
    }

    void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("connected");

       
        Dictionary<string, string> dics = new Dictionary<string, string>();
        string sName = FastDataManager.fastData.PLAYERNAME;
        string sID = ""+ FastDataManager.fastData.USERGAMEID;

        dics.Add("name", sName);
        dics.Add("userid", sID);
        // gid comes from PlayerPrefs and is "0" when no value was stored.
        dics.Add("gid", PlayerPrefs.GetString("gid", "0"));
       
        manager.Socket.Emit("login", dics);

        isErrorAdded = false;
    }

    void OnJoined(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Joinned!");

        
    }

    void OnEventSpellMessage(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        Debug.Log("Message: " + jsonData[1]["data"]["message"]);

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();

        // The body is added without EscapeRichText, so markup such as the line SendEventSpellRoll
        // builds is rendered.
        AddMessge("" + bodyMsg);
    }

    void OnMessage(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        Debug.Log("Message: " + jsonData[1]["data"]["message"]);

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();

        // Both name and text are escaped, so a '<' typed by a player cannot open a TextMeshPro
        // tag.
        AddMessge("<b>[" + EscapeRichText(username) + "]</b> " + EscapeRichText(bodyMsg));
    }

    void OnGuildMessage(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();

        AddMessgeGuild("<color=green><b>[" + EscapeRichText(username) + "]</b> " + EscapeRichText(bodyMsg) + "</color>", false);
    }

    void OnGuildMessageOld(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        JsonData jsonData2 = jsonData[1]["data"];

        // Clearing first makes this a full replacement of the guild history rather than an append.
        arrayGuild.Clear();

        foreach(JsonData item in jsonData2)
        {
            string bodyMsg = item["message"].ToString();
            string username = item["senderName"].ToString();

            AddMessgeGuild("<color=green><b>[" + EscapeRichText(username) + "]</b> " + EscapeRichText(bodyMsg) + "</color>", true);
        }
    }

    /// <summary>
    /// Starts from null, so an empty buffer returns null rather than an empty string. Otherwise
    /// every line, including the last, is followed by a newline.
    /// </summary>
    public string GetMessagesNormal()
    {
        string outX = null;

        foreach(string x in arrayNormal)
        {
            outX = outX + x + "\n";
        }

        return outX;
    }

    public string GetMessagesGuild()
    {
        string outX = string.Empty;

        foreach (string x in arrayGuild)
        {
            outX = outX + x + "\n";
        }

        return outX;
    }

    /// <summary>
    /// This is the only place where isConnected becomes true. currentChannel is reset to 1 first,
    /// so a room that int.Parse rejects leaves channel 1: room "7" gives 7 and room "lobby" gives
    /// 1. The channel callback runs before the line is added.
    /// </summary>
    void OnMessageServer(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();
        string channel = jsonData[1]["data"]["room"].ToString();

        currentChannel = 1;
        isConnected = true;
        try
        {
            currentChannel = int.Parse(channel);
        }catch(Exception ex)
        {
            Debug.Log("ex: " + ex.Message);
        }

        if(channelChangeCb != null)
        {
            channelChangeCb();
        }

        AddMessge("<color=yellow><b>["+username+"]</b> " + bodyMsg + "</color>");
    }

    void OnJoin(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("join");
    }

    void OnJoinGuild(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();

        AddMessgeGuild("<color=yellow><b>[" + username + "]</b> " + bodyMsg + "</color>", false);
    }

    void OnNoGuild(Socket socket, Packet packet, params object[] args)
    {
        JsonData jsonData = LitJson.JsonMapper.ToObject(packet.ToString());

        Debug.Log("Message: " + jsonData[1]["data"]["message"]);

        string bodyMsg = jsonData[1]["data"]["message"].ToString();
        string username = jsonData[1]["data"]["senderName"].ToString();

        AddMessgeGuild("<color=red><b>[" + username + "]</b> " + bodyMsg + "</color>", false);
    }

    /// <summary>
    /// Adds its line only while isErrorAdded is false, so repeated error events produce a single
    /// line until the next connect.
    /// </summary>
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        if (!isErrorAdded)
        {
            string tmp = "<color=red>Error connecting to the server..</color>";

            AddMessge(tmp);
            AddMessgeGuild(tmp, false);

            isConnected = false;
            isErrorAdded = true;
        }
    }

    #endregion
}

using UnityEngine;
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string rawMessage
    {
        get;
        private set;
    }
    
    public string scheme
    {
        get;
        private set;
    }
    
    public string path
    {
        get;
        private set;
    }
    
    public Dictionary<string, string> args
    {
        get;
        private set;
    }
    
    public UniWebViewMessage(string rawMessage)
    {
        // Assigning a default value first makes every auto-property backing field definitely
        // assigned, which a struct constructor needs before it can call the setters.
        this = new UniWebViewMessage();
        this.rawMessage = rawMessage;
        string[] urlParts = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
        if (urlParts.Length >= 2) {
            scheme = urlParts[0];
            
            var pathPlusQuery = string.Empty;
            // Later "://" pieces are rejoined, so only the first one separates the scheme.
            for (var i = 1; i < urlParts.Length; ++i) {
                pathPlusQuery += (i > 1 ? "://" : string.Empty) + urlParts[i];
            }
            var ppqSplits = pathPlusQuery.Split("?"[0]);
            path = ppqSplits[0].TrimEnd("/"[0]);
            
            args = new Dictionary<string, string>();
            if (ppqSplits.Length > 1) {
                var argsPairs = ppqSplits[1].Split("&"[0]);
                foreach (var aPair in argsPairs) {
                    var zz = aPair.Split("="[0]);
                    // Pairs without '=' are skipped, and a repeated key keeps its last value.
                    if (zz.Length > 1) {
                        args[zz[0]] = UnityEngine.WWW.UnEscapeURL(zz[1]);
                    }
                }
            }
        }
        else {
            // On this path, scheme, path and args are left null and only rawMessage is set.
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}

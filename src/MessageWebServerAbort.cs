using System;
using UnityEngine;

/// <summary>
/// Used to abort some requests to the web server manager.
/// </summary>
public class MessageWebServerAbort : MessageWebServer {


    /// <summary>
    /// Only the type is set. Url, form and both callbacks are null, so handlers must not call
    /// onSuccess or onFailure on an abort.
    /// </summary>
    public MessageWebServerAbort(Type p_type) : base(p_type, null, null, null, null)
    {
    }
}

/*
 * Defines two requests built on NetBase. One asks the server for version data with no parameters
 * and keeps nothing from the reply. The other logs in again with LINE credentials and keeps the
 * returned session id. Each one sets its action in DoRequest, writes any parameters, parses the
 * success response in DoDidSuccess and passes its parameters to an event in GenerateRequest.
 * Neither emulation path sets any result.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

namespace Belletra {
#region    // class ServerGetVersionData
public class NetServerGetVersionData : NetBase
{
    #region    // Execute
    //
    // Execute
    //

    public NetServerGetVersionData() {} //!< クライアントバージョン情報取得
    #endregion // Execute

    #region    // Request & Response
    //
    // Request & Response
    //
    protected override void DoRequest()
    {
        // No parameters are written for this action.
        SetAction("login/getVersionData");
    }

    //成功時のサーバー操作詳細
    protected override void DoDidSuccess(JsonData jdata)
    {
    }

    //エミュ時のサーバー操作詳細
    protected override void DoDidSuccessEmulation()
    {
    }
    #endregion // Request & Response

    #region    // GenerateRequest
    public override void GenerateRequest()
    {
        // The event carries no arguments, matching the parameterless request.
        EventDispatch.GenerateEvent("ServerGetVersionData");
    }
    #endregion
}
#endregion // class ServerGetVersionData

public class NetServerReLogin : NetBase
{
    #region    // Execute
    //
    // Execute
    //

    /// <summary>
    /// サーバーへの再ログイン
    /// </summary>
    public NetServerReLogin() : this(string.Empty, string.Empty, string.Empty) {}
    /// <param name="lineId">line id</param>
    /// <param name="altLineId">アルトラインユーザID</param>
    /// <param name="lineAuth">lineauth</param>
    public NetServerReLogin(string lineId, string altLineId, string lineAuth)
    {
        // The parameterless constructor passes empty strings for all three values.
        paramLineId = lineId;
        paramAltLineId = altLineId;
        paramLineAuth = lineAuth;
    }
    #endregion // Execute

    #region    // Request & Response
    //
    // Request & Response
    //

    protected override void DoRequest()
    {
        SetAction("Login/reLogin");

        // SetParameter writes the credentials as one object after the action has been set.
        SetParameter();
    }

    //成功時のサーバー操作詳細
    protected override void DoDidSuccess(JsonData jdata)
    {
        // セッションID
        GetResponse_SessionId(jdata);
    }

    //エミュ時のサーバー操作詳細
    protected override void DoDidSuccessEmulation()
    {
    }
    #endregion // Request & Response

    #region    // GenerateRequest
    public override void GenerateRequest()
    {
        // Passes the three credentials in the same order the constructor takes them.
        EventDispatch.GenerateEvent("ServerReLogin", paramLineId, paramAltLineId, paramLineAuth);
    }
    #endregion

    #region    // Paramater
    //
    // Parameter
    //
    /// <summary>
    /// LINE ID
    /// </summary>
    public string paramLineId { get; set; }
    /// <summary>
    /// アルトライン ユーザID
    /// </summary>
    public string paramAltLineId { get; set; }
    /// <summary>
    /// LINE AUTH
    /// </summary>
    public string paramLineAuth { get; set; }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    private void SetParameter()
    {
        Dictionary<string, object> jdataMake = new Dictionary<string, object>(3);
        // Only lineId is replaced by an empty string when null; the other two values are added as
        // they are. All three go nested under the single lineAuth object parameter.
        jdataMake.Add("lineId", paramLineId ?? string.Empty);
        jdataMake.Add("altLineId", paramAltLineId);
        jdataMake.Add("lineAuthToken", paramLineAuth);

        WriteActionParamObject("lineAuth", jdataMake);

        jdataMake.Clear();
        jdataMake = null;
    }
    #endregion // Paramater

    #region    // Result
    //
    // Result
    //
    /// <summary>
    /// セッションIDの操作結果取得
    /// </summary>
    public string resultSessionId { get; private set; }
    #endregion // Result

    #region    // Request & Response 以外
    //
    // Request & Response 以外
	//

    /// <summary>
    /// セッションIDチェック
    /// </summary>
    /// <param name="jdata">Jdata.</param>
    private void GetResponse_SessionId(JsonData jdata)
    {
        // Read from the sessionId field; it stays null when only the emulation path has run.
        resultSessionId = NetUtil.GetJsonString(jdata, "sessionId");
    }
    #endregion // Request & Response 以外
}
}

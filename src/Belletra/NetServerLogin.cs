/*
 * Sends the login with the LINE credentials, then keeps the session id, the energy refresh time,
 * two base incentives, a ranking flag and three lists from the reply. The constructor stores the
 * four strings. DoRequest sets the action and then SetParameter nests the id, alt id and token
 * under one object, while the old alt id goes beside it. GenerateRequest raises the login event
 * with the same four strings in constructor order. The lists stay private and are read through
 * count properties and indexed getters.
 */
using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Logs in with the player's LINE ids and token, and the alt id the player had as a guest. The
	/// reply gives the session, the settings, and the player's tutorials, campaigns and presents.
	/// </summary>
	public class NetServerLogin : NetBase
	{
		public NetServerLogin( string lineId, string altLineId, string lineAuth, string oldAltLineId )
		{
			paramLineId			= lineId;
			paramAltLineId		= altLineId;
			paramLineAuth		= lineAuth;
			paramOldAltLineId	= oldAltLineId;
		}

		protected override void DoRequest()
		{
			SetAction( "Login/login" );
			SetParameter();
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			// A missing sessionId gives null rather than an empty string.
			resultSessionId				= NetUtil.GetJsonString( jdata, "sessionId" );
			resultEnergyRefreshTime		= NetUtil.GetJsonLong( jdata, "energyRefreshTime" );
			// Each incentive reads as item id 0 and amount 0 when its object is absent from the
			// reply.
			resultInviteBaseIncentive	= NetUtil.AnalyzeItemStateJson( jdata, "inviteBaseIncentive" );
			resultRentalBaseIncentive	= NetUtil.AnalyzeItemStateJson( jdata, "rentalBaseIncentive" );
			resultIsBeforeRank			= NetUtil.GetJsonBool( jdata, "isBeforeRank" );

			// Each list is built new on success. Before any success the fields are null, which is
			// why the count properties test for null.
			m_tutorialList = new List<ServerTutorialData>();
			JsonData tutorials = NetUtil.GetJsonArray( jdata, "tutorialList" );
			for ( int i = 0; i < tutorials.Count; ++i )
			{
				m_tutorialList.Add( NetUtil.AnalyzeTutorialDataJson( tutorials[i], string.Empty ) );
			}
			m_campaignList = new List<ServerCampaignData>();
			JsonData campaigns = NetUtil.GetJsonArray( jdata, "campaignList" );
			for ( int i = 0; i < campaigns.Count; ++i )
			{
				m_campaignList.Add( NetUtil.AnalyzeCampaignDataJson( campaigns[i], string.Empty ) );
			}
			m_presentList = new List<ServerPresentState>();
			JsonData presents = NetUtil.GetJsonArray( jdata, "presentList" );
			for ( int i = 0; i < presents.Count; ++i )
			{
				m_presentList.Add( NetUtil.AnalyzePresentStateJson( presents[i], string.Empty ) );
			}
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerLogin", paramLineId, paramAltLineId, paramLineAuth, paramOldAltLineId );
		}

		public string paramLineId { get; set; }
		public string paramAltLineId { get; set; }
		public string paramLineAuth { get; set; }
		public string paramOldAltLineId { get; set; }

		/// <summary>
		/// The LINE values go together in one "lineAuth" object, as for a re-login.
		/// </summary>
		private void SetParameter()
		{
			Dictionary<string, object> lineAuth = new Dictionary<string, object>();
			lineAuth.Add( "lineId", paramLineId );
			lineAuth.Add( "altLineId", paramAltLineId );
			lineAuth.Add( "lineAuthToken", paramLineAuth );
			WriteActionParamObject( "lineAuth", lineAuth );
			// Written outside lineAuth, beside it at the top level of the action parameters.
			WriteActionParamValue( "oldAltLineId", paramOldAltLineId );
		}

		public string resultSessionId { get; private set; }
		public long resultEnergyRefreshTime { get; private set; }
		public ServerItemState resultInviteBaseIncentive { get; private set; }
		public ServerItemState resultRentalBaseIncentive { get; private set; }
		public bool resultIsBeforeRank { get; private set; }

		private List<ServerTutorialData> m_tutorialList;
		private List<ServerCampaignData> m_campaignList;
		private List<ServerPresentState> m_presentList;

		/// <summary>
		/// Each count is 0 both before a reply and for an empty list, because a null list counts as
		/// 0.
		/// </summary>
		public int resultNumTutorial { get { return m_tutorialList == null ? 0 : m_tutorialList.Count; } }
		public int resultNumCampaign { get { return m_campaignList == null ? 0 : m_campaignList.Count; } }
		public int resultNumPresent { get { return m_presentList == null ? 0 : m_presentList.Count; } }

		/// <summary>
		/// The index is not checked and must be below the matching count. Before a successful reply
		/// the list is null, so these getters need a reply first.
		/// </summary>
		public ServerTutorialData GetTutorialData( int index )	{ return m_tutorialList[index]; }
		public ServerCampaignData GetCampaignData( int index )	{ return m_campaignList[index]; }
		public ServerPresentState GetPresentData( int index )	{ return m_presentList[index]; }
	}
}

using System.Collections.Generic;
using LitJson;

namespace Belletra
{
	/// <summary>
	/// Starts a run: spends its energy with the chosen modifier items, rented chao, energy boost and
	/// talk setting. The reply gives the player state, the mileage bonus for the run and the chao
	/// token to look for.
	/// </summary>
	public class NetServerStartAct : NetBase
	{
		public NetServerStartAct( List<int> modifiers, string rentalFriendId, int energyBoost, bool talkFlag )
		{
			paramModifiers		= modifiers;
			paramRentalFriendId	= rentalFriendId;
			paramEnergyBoost	= energyBoost;
			paramTalkFlag		= talkFlag;
		}

		protected override void DoRequest()
		{
			SetAction( "Game/actStart" );
			WriteActionParamValue( "modifiers", paramModifiers );
			WriteActionParamValue( "rentalFriendId", paramRentalFriendId );
			WriteActionParamValue( "energyBoost", paramEnergyBoost );
			WriteActionParamBool( "talkFlag", paramTalkFlag );
		}

		protected override void DoDidSuccess( JsonData jdata )
		{
			resultPlayerState	= NetUtil.AnalyzePlayerStateJson( jdata, "playerState" );
			resultMileageBonus	= new ServerMileageBonus();
			resultSkillTokenId	= NetUtil.GetJsonInt( jdata, "skillTokenId" );
		}

		protected override void DoDidSuccessEmulation()
		{
		}

		public override void GenerateRequest()
		{
			EventDispatch.GenerateEvent( "ServerStartAct", paramModifiers, paramRentalFriendId, paramEnergyBoost, paramTalkFlag );
		}

		public List<int> paramModifiers { get; set; }
		public string paramRentalFriendId { get; set; }
		public int paramEnergyBoost { get; set; }
		public bool paramTalkFlag { get; set; }

		public ServerPlayerState resultPlayerState { get; private set; }
		public ServerMileageBonus resultMileageBonus { get; private set; }
		public int resultSkillTokenId { get; private set; }
	}
}

/// <summary>
/// チャオ抽選ボタン(特別用)クラス
/// </summary>
public class RouletteChaoSpecialButton : RouletteChaoButton 
{
}

/*
 * Checks the persisted player values: money, which is kept as the store currency balance, the best
 * score and the first-start flag.
 */
using Soomla.Store;
using Soomla.Store.InAppStore;
using UnityEngine;
using Xunit;

public class J26_Prefs : GameTest
{
    static void StartWorld()
    {
        Host.Build(() => new GameObject("World").AddComponent<World>());
    }

    [Fact]
    public void MoneyGoesThroughTheStoreCurrencyAndTheBestScoreIsKept()
    {
        StartWorld();
        GamePrefs.SetPlayerMoney(100);
        GamePrefs.AddPlayerMoney(25);
        // 100 plus 25 minus 40 gives 85, both through the prefs and in the currency balance.
        GamePrefs.TakePlayerMoney(40);

        Assert.Equal(85, GamePrefs.GetPlayerMoney());
        Assert.Equal(85, StoreAssets.COINS_CURRENCY.GetBalance());
        Assert.Same(StoreAssets.COINS_CURRENCY, StoreInfo.Currencies[0]);

        // SetScore returns the kept best, so a lower score of 120 leaves 300.
        Assert.Equal(300, GamePrefs.SetScore(300));
        Assert.Equal(300, GamePrefs.SetScore(120));
        Assert.Equal(300, GamePrefs.GetScore());
        Assert.True(GamePrefs.FirstStart);
    }

    [Theory]
    [InlineData(300, 300)]
    [InlineData(301, 301)]
    public void OnlyAHigherScoreReplacesTheBest(int score, int best)
    {
        GamePrefs.SetScore(300);
        Assert.Equal(best, GamePrefs.SetScore(score));
        Assert.Equal(best, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void FirstStartIsClearedByMarkingItDoneAndBackByResettingIt()
    {
        GamePrefs.FirstStart = false;
        Assert.False(GamePrefs.FirstStart);
        // Marking the first start as done writes 1 under the FirstStart key.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        GamePrefs.FirstStart = true;
        Assert.True(GamePrefs.FirstStart);
    }
}

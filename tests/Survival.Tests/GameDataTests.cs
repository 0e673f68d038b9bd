/*
 * Checks that the game's data tables load and parse. One test reads each shown collection through
 * ParseObjects.instance without booting the game, right after GameTest's constructor has cleared
 * that singleton; the other feeds CSVReader a small table written inline.
 */
using System.Linq;
using Xunit;

public class GameDataTests : GameTest
{
    [Fact]
    public void EveryCollectionLoadsFromTheShippedFiles()
    {
        ParseObjects data = ParseObjects.instance;
        Assert.NotNull(data.items.GetTemplate("Primal_Axe"));
        Assert.True(data.defaultValue.SAVE_INTERVAL > 0);
        Assert.NotEmpty(data.recipes.GetRecipe("Primal_Axe").ingredient);
        Assert.NotEmpty(data.npcs.GetTame());
        Assert.NotNull(data.resources.GetResource(10004));
        Assert.NotNull(data.scene.GetScene("Island_1"));
        Assert.NotEmpty(data.shop.GetTemplatesType(ShopItemType.ITEM));
        Assert.NotNull(data.Offers);
        Assert.NotNull(data.Sales);
        Assert.NotNull(data.incendent);
        Assert.NotNull(data.roulette);
        Assert.NotNull(data.dailyReward);
        Assert.NotNull(data.RewardChest);
        Assert.NotNull(data.isTest);
        Assert.NotNull(data.News);
        Assert.NotNull(data.Essences);
    }

    // A table as a spreadsheet exports it: a quoted cell may hold a line break, and the rows go on after it.
    [Fact]
    public void ACsvCellInQuotesKeepsItsLineBreak()
    {
        // The grid is indexed [column, row] with the header as row 0. The quoted cell keeps both
        // its comma and its line break as column 1 of row 1, and the #Bye line after it still
        // becomes row 2.
        string[,] grid = CSVReader.SplitCsvGrid("key,English\n#Hello,\"Hello,\nworld\"\n#Bye,Bye");
        Assert.Equal("Hello,\nworld", grid[1, 1]);
        Assert.Equal("#Bye", grid[0, 2]);
        Assert.Equal("Bye", grid[1, 2]);
    }
}

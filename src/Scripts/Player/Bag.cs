// Рюкзак игрока: число ячеек и цена новой ячейки
public class Bag
{
    public const int DEFAULT_SIZE = 20;
    private const int CELL_COST = 10;

    public int size = DEFAULT_SIZE;

    // каждая купленная ячейка дороже предыдущей
    public int cost
    {
        get { return CELL_COST * (size - DEFAULT_SIZE + 1); }
    }

    public void AddNewCell()
    {
        size++;
    }
}

// Вкладки меню (PanelOption): номер - индекс в panelGroup и GroupBack
public enum OptionTabs
{
    Player = 0,
    Bag = 1,
    Pet = 2,
    Craft = 3,
    Shop = 4,
    Map = 5,
    Settings = 6,
    Offers = 7,
    News = 8,
    Roulette = 9
}

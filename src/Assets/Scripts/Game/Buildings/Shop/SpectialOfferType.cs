// Особое предложение на кнопке главного экрана (совпадает с add_special special="..." в data/shop)
public enum SpectialOfferType
{
    None,
    Special,
    Gold,
    Sapphire,
    Axe,
    PickAxe,
    Pterodactyl,
    Kentrosaurus
}

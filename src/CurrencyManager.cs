/*
 * The game's currency manager: "Money" (coins) and "Score", with the template's behaviour.
 */
public class CurrencyManager : CurrencyManager_Template
{
}

/// <summary>
/// Public static pool of twenty nickname strings, held in one shared array that any code can
/// change.
/// </summary>
public static class NickNameList
{
    public static string[] nameList =
    {
        "Blade", "Shadow", "Ninja", "Viper", "Ghost", "Hunter", "Storm", "Razor", "Falcon", "Wolf",
        "Cobra", "Tiger", "Phantom", "Slicer", "Ace", "Blaze", "Frost", "Rogue", "Spike", "Zorro"
    };
}

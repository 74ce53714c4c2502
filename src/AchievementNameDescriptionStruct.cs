/// <summary>
/// The title and description shown for an achievement.
/// </summary>
public struct AchievementNameDescriptionStruct
{
    public string name;
    public string description;

    public AchievementNameDescriptionStruct(string name, string description)
    {
        this.name = name;
        this.description = description;
    }
}

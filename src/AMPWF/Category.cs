namespace AMPWF
{
    /// <summary>
    /// A ranking category, id "&lt;GameMode&gt;_&lt;LevelName&gt;".
    /// </summary>
    public class Category
    {
        public string id;

        public Category(string id)
        {
            this.id = id;
        }
    }
}

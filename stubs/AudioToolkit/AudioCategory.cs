// Stand-in for ClockStone Audio Toolkit (AudioCategory): a named volume group; a category's effective volume is
// its own volume times its parent's.
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioCategory parentCategory;

    public AudioCategory(string name, AudioCategory parent)
    {
        Name = name;
        parentCategory = parent;
    }

    /// <summary>
    /// Own volume times the volumes of all parent categories.
    /// </summary>
    public float VolumeTotal
    {
        get { return parentCategory == null ? Volume : Volume * parentCategory.VolumeTotal; }
    }

    /// <summary>
    /// True for this category and every category below it.
    /// </summary>
    public bool IsOrIsUnder(AudioCategory other)
    {
        for (AudioCategory c = this; c != null; c = c.parentCategory)
        {
            if (c == other)
                return true;
        }
        return false;
    }
}

/// <summary>
/// One kind of enemy in a battle wave: the prefab and how many of it come.
/// </summary>
[System.Serializable]
public class EnemyData
{
    public Enemy prefab;
    public int maxCount = 1;
}

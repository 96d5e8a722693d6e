using UnityEngine;

public class GameCash : MonoBehaviour
{
    public static GameCash instance;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // The cash is saved, so it lasts from level to level
    public void AddCash(int amount)
    {
        PlayerPrefs.SetInt(StaticKey.Cash, PlayerPrefs.GetInt(StaticKey.Cash, 0) + amount);
    }
}

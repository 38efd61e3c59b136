using UnityEngine.SceneManagement;

public class LoadScreen
{
    /// <summary>
    /// Загрузить сцену игры. The menu is build index 0, the game 1.
    /// </summary>
    public static void Load()
    {
        SceneManager.LoadScene(1);
    }
}

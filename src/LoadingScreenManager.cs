/*
 * The game's loading screen, the component of the Loading scene.
 */
public class LoadingScreenManager : LoadingScreenManager_Template
{
}

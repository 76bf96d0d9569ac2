using UnityEngine;
namespace Host
{
    public static partial class Scene01
    {
        static void BuildMenu(GameObject uiRoot, GameObject menuCamera)
        {
            GameObject menu = Kit.Go("Menu", uiRoot);
            MenuManager m = Kit.Go("MenuManager", menu).AddComponent<MenuManager>();
            Kit.Button("Play", menuCamera, m, "StartRun");
            foreach (System.Type type in new[] { typeof(MenuCharacters), typeof(BanerMesh), typeof(NGUIRenderToTexture) })
                Kit.Go(type.Name, menu).AddComponent(type);
        }
    }
}

using UnityEngine;
namespace Host
{
    public static partial class Scene01
    {
        static void BuildExtras(GameObject uiRoot, GameObject menuCamera)
        {
            GameObject extras = Kit.Go("MenuExtras", uiRoot);
            foreach (System.Type type in new[] { typeof(MenuAchivments), typeof(MenuDailyChallange), typeof(MysteryBoxManager), typeof(MysteryCardsManager), typeof(SummaryScreenMgr), typeof(InfoBoard) })
                Kit.Go(type.Name, extras).AddComponent(type);
        }
    }
}

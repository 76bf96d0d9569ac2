/// <summary>
/// Holds two player flags, paid user and ads removed. Each flag is read from PlayerPrefsX on its
/// first get and then kept in a static field. A set updates that field, marks it as loaded and
/// writes the value to PlayerPrefsX, so later gets in this class never read storage again.
/// </summary>
public class GameSettings
{
    private static bool is_paid_user_init = false;
    private static bool is_paid_user;

    public static bool IS_PAID_USER
    {
        get
        {
            if (!is_paid_user_init)
            {
                is_paid_user = PlayerPrefsX.GetBool("paid_user", false) ;
                is_paid_user_init = true;
            }
            return is_paid_user;
        }
        set
        {
            is_paid_user = value;
            is_paid_user_init = true;
            PlayerPrefsX.SetBool("paid_user", value);
        }
    }

    private static bool remove_ads_init = false;
    private static bool remove_ads;

    public static bool REMOVE_ADS
    {
        get
        {
            if (!remove_ads_init)
            {
                remove_ads = PlayerPrefsX.GetBool("remove_ads", false);
                remove_ads_init = true;
            }
            return remove_ads;
        }
        set
        {
            remove_ads = value;
            remove_ads_init = true;
            PlayerPrefsX.SetBool("remove_ads", value);
        }
    }
}

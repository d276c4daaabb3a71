/*
 * Thin wrappers over the phone service's State dictionary. Reading returns the stored value cast
 * to the requested type, or the supplied default when the key is absent.
 */
using Microsoft.Phone.Shell;

namespace GuessingTheNumber.Helpers
{
    public class StateHelpers
    {        
        public static T GetFromState<T>(string stateKey, T ifKeyNotExist)
        {
            if (PhoneApplicationService.Current.State.ContainsKey(stateKey))
            {
                return (T)PhoneApplicationService.Current.State[stateKey];
            }

            return ifKeyNotExist;
        }

        public static void SetToState(string stateKey, object value)
        {
            PhoneApplicationService.Current.State[stateKey] = value;
        }
    }
}

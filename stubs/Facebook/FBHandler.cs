// Stand-in for the Facebook SDK behind AMPWF: the player is never logged in, so log-in does not
// succeed, and no friend list or app request is ever sent.
using UnityEngine;

namespace AMPWF
{
    public class FBHandler
    {
        public void Login()
        {
            Debug.Log("Facebook: log-in not available, still logged out");
        }

        public void CallAppRequestAsFriendSelector()
        {
            Debug.Log("Facebook: not logged in, no app request sent");
        }

        public void GetFriendsListAndPhotos()
        {
            Debug.Log("Facebook: not logged in, no friends list");
        }
    }
}

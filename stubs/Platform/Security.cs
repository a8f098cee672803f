// Stand-in for the missing platform's signed-in user (sign-in service not rebuilt): one user who
// holds every access right. Licences stay in force: no licence is ever held.
using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Core.AccessControl {
    public interface IAccessUserBase {
        string UserName { get; }
    }
}

namespace Welririx.Security {

    public class UserInfo {
        /// <summary>The data provider queries run on (the in-memory store here).</summary>
        public object UsersDefaultProvider { get { return null; } }
    }

    public class WelririxUser : Welririx.Core.AccessControl.IAccessUserBase {
        public static readonly WelririxUser Current = new WelririxUser();

        private WelririxUser() { UserInfo = new UserInfo(); }

        public string UserName { get { return "user"; } }

        public UserInfo UserInfo { get; private set; }

        /// <summary>The stand-in user holds every access right.</summary>
        public bool HasAccess(int accessId) { return true; }

        public bool HasAccess(IList<string> pathSegments) { return true; }

        public bool HasAccess(string[] pathSegments) { return true; }

        /// <summary>No licence is held: the licence service always refuses.</summary>
        public bool HasLicense(string product) { return false; }

        /// <summary>No server licence is held: the licence service always refuses.</summary>
        public bool HasPurchasedServerLicense(string product) { return false; }
    }
}

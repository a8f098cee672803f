// Stand-in for the missing platform's signed-in user (sign-in service not rebuilt): one user who
// holds every access right. Licences stay in force: no licence is ever held.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;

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

        /// <summary>The access id of the item a path names ("CDR/Use/Application Types/BLD/Inspection/FRM/FRM": the
        /// item FRM in the group the path before it names), with result Success. 0 when not found: code 2934001 when a
        /// group above it is missing, 2934002 when the item itself is.</summary>
        public int GetAccessId(string path, ref Result result) {
            string[] names = (path ?? "").Split('/');
            AccessGroup group = AccessGroup.AtPath(names.Take(names.Length - 1).ToList());
            if (group == null) {
                result = new Result(2934001, ResultSeverity.Error, "The access path " + path + " does not exist.");
                return 0;
            }
            AccessItem item = AccessGroup.Items(group.AccessGroupKey).FirstOrDefault(i => i.AccessName == names.Last());
            if (item == null) {
                result = new Result(2934002, ResultSeverity.Error, "The access item " + path + " does not exist.");
                return 0;
            }
            result = Result.Success;
            return item.AccessId;
        }

        /// <summary>The key of the group a path names (result Success); 0 (and an error) when it does not exist.</summary>
        public int GetGroupId(string path, ref Result result) {
            AccessGroup group = AccessGroup.AtPath((path ?? "").Split('/'));
            if (group == null) {
                result = new Result(2934001, ResultSeverity.Error, "The access group " + path + " does not exist.");
                return 0;
            }
            result = Result.Success;
            return group.AccessGroupKey;
        }

        /// <summary>The names of the groups from the root down to the item's group.</summary>
        public Result GetAccessPath(int accessId, ref IList<string> segments) {
            var item = new AccessItem { AccessId = accessId };
            if (item.LoadByKey().IsNoDataFound) return new Result(2934002, ResultSeverity.Error, "The access item " + accessId + " does not exist.");
            var names = new List<string>();
            for (int key = Converter.CastToInt(item.AccessGroup.PrimaryKey); key > 1; ) {
                var group = new AccessGroup { AccessGroupKey = key };
                if (group.LoadByKey().IsNoDataFound) break;
                names.Insert(0, group.AccessGroupName);
                key = Converter.CastToInt(group.AccessGroupParent.PrimaryKey);
            }
            segments = names;
            return Result.Success;
        }

        public DataProvider GetProvider() { return new DataProvider(); }

        /// <summary>No licence is held: the licence service always refuses.</summary>
        public bool HasLicense(string product) { return false; }

        /// <summary>No server licence is held: the licence service always refuses.</summary>
        public bool HasPurchasedServerLicense(string product) { return false; }
    }
}

namespace Welririx.Security {
    public class DataProvider {
        /// <summary>A database value as an int (0 for null).</summary>
        public int GetInt(object dbValue) { return Converter.CastToInt(dbValue); }
    }
}

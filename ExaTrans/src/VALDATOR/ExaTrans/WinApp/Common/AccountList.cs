/*
 * Plain data holders for account, plan, vocabulary, role and status-response values, with no
 * behavior or validation, so the code that fills them decides what they hold. AccountAdmin nests a
 * UserRole and a ParentLevel. Every value in these types is a string except AccountAdmin.enabled
 * and those two nested objects.
 */
namespace VALDATOR.ExaTrans.WinApp.Common
{
  public class AccountList
    {
        public string username { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
    }

    public class Plan
    {
        public string displayName;
        public string description;
        public string rateCategory;
        public string chargeType;
        public string identifier;

    }

    public class Vocabulary
    {
        
        public string written { get; set; }
        public string soundsLike { get; set; }
        public string id { get; set; }
    }
       
    public class UserRole
    {
         public string dictation;
         public string customeradmin;
         public string matching;
         
    }


    public class ParentLevel
        {
            public string identifier;
            public string level;
            public string name;
            public string id;
            /// <summary>
            /// enabled is a string here but a bool in AccountAdmin, so the two cannot be compared
            /// or assigned without conversion.
            /// </summary>
            public string enabled;
        }

   public class AccountAdmin
    {
        
        public string uuid;
        public string username;
        public string firstName;
        public string lastName;
        public string id;
        public string user_id;
        public string email;
        public bool enabled;
        public string plan;
        public string diagnosticMode;
        public string diagnosticModeEndtimeMillis; 
        public string level;
        public string name;
        public UserRole user_roles;
        public ParentLevel parent;

    }

    public class PostResponse
    {
        /// <summary>
        /// The status code is held as text, so checks against it are string comparisons, not
        /// numeric ones.
        /// </summary>
        public string StatusCode;
        public string content;
    }
}

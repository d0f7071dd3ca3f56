/*
 * Holds one user account as public fields: names, identifier, email, password, employee ID and
 * comments, enabled and access flags, client group, plan, billing flag and admin role.
 */
namespace VALDATOR.ExaTrans.WinApp
{
    public class Account
    {
        public string username;
        public string firstName;
        public string lastName;
        public string identifier;
        public string email;
        public bool enabled;
        public string password;
        public string employee_ID;
        public string comments;
        public bool clientAccess;
        public bool accuracyOptimizationService;
        public string clientGroup;
        public string plan;
        public bool nonBillable;
        public string adminRole;

    }
}

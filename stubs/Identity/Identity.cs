// Stand-in for Microsoft.AspNet.Identity (not served here): only the members EvneVan.Web calls.
using System;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web.Security;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        // The sign-in stores the AspNetUsers Id as the identity's name and the user name in the ticket's UserData.
        public static string GetUserId(this IIdentity identity)
        {
            // Falls back to Name when no NameIdentifier claim exists, unlike
            // Microsoft.AspNet.Identity, which then gives null, so a GenericIdentity's name serves
            // as the user id here.
            var claim = (identity as ClaimsIdentity)?.FindFirst(ClaimTypes.NameIdentifier);
            return claim != null ? claim.Value : identity.Name;
        }

        public static string GetUserName(this IIdentity identity)
        {
            var forms = identity as FormsIdentity;
            return forms != null ? forms.Ticket.UserData : identity.Name;
        }
    }

    public enum PasswordVerificationResult { Failed, Success }

    /// Salted PBKDF2 (HMAC-SHA1, 1000 rounds): base64 of 0x00 | 16-byte salt | 32-byte subkey.
    public class PasswordHasher
    {
        public string HashPassword(string password)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                var output = new byte[49];
                Buffer.BlockCopy(kdf.Salt, 0, output, 1, 16);
                Buffer.BlockCopy(kdf.GetBytes(32), 0, output, 17, 32);
                return Convert.ToBase64String(output);
            }
        }

        public PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string password)
        {
            byte[] stored;
            // A null hash gives Failed here, unlike Microsoft.AspNet.Identity, which throws
            // ArgumentNullException.
            try { stored = Convert.FromBase64String(hashedPassword ?? ""); }
            catch (FormatException) { return PasswordVerificationResult.Failed; }
            if (stored.Length != 49 || stored[0] != 0) return PasswordVerificationResult.Failed;
            var salt = new byte[16];
            Buffer.BlockCopy(stored, 1, salt, 0, 16);
            using (var kdf = new Rfc2898DeriveBytes(password, salt, 1000))
            {
                var subkey = kdf.GetBytes(32);
                return subkey.SequenceEqual(stored.Skip(17)) ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
            }
        }
    }

    public class IdentityResult
    {
        public bool Succeeded { get; set; }
    }

    /// Keeps users' roles in the AspNetUserRoles table of the context it is given.
    public class UserManager<TUser> where TUser : class
    {
        private readonly DbContext context;

        public UserManager(DbContext context)
        {
            this.context = context;
        }

        public IdentityResult AddToRole(string userId, string role)
        {
            var roleId = RoleId(role);
            // An unknown role gives an unsucceeded result here, unlike Microsoft.AspNet.Identity,
            // which throws InvalidOperationException; the user is never looked up.
            if (roleId == null || context.Set<EntityFramework.IdentityUserRole>().Any(x => x.UserId == userId && x.RoleId == roleId))
                return new IdentityResult();
            context.Set<EntityFramework.IdentityUserRole>().Add(new EntityFramework.IdentityUserRole { UserId = userId, RoleId = roleId });
            context.SaveChanges();
            return new IdentityResult { Succeeded = true };
        }

        public IdentityResult RemoveFromRole(string userId, string role)
        {
            var roleId = RoleId(role);
            var row = context.Set<EntityFramework.IdentityUserRole>().FirstOrDefault(x => x.UserId == userId && x.RoleId == roleId);
            if (row == null)
                return new IdentityResult();
            context.Set<EntityFramework.IdentityUserRole>().Remove(row);
            context.SaveChanges();
            return new IdentityResult { Succeeded = true };
        }

        private string RoleId(string role)
        {
            return context.Set<EntityFramework.IdentityRole>().Where(x => x.Name == role).Select(x => x.Id).FirstOrDefault();
        }
    }
}

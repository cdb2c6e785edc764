/*
 * Declares the User command class, which has no members.
 */
using System.Web;
using EvneVan.Web.Models;

namespace EvneVan.Web.Commands
{
    public class User
    {
    }
}

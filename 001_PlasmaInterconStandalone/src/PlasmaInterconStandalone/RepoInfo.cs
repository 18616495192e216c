/*
 * Exposes one public, static, mutable string field to the whole program.
 */
namespace PlasmaInterconStandalone
{
    static class RepoInfo
    {
        public static string RepoURL = "/cnc11/trunk R21854 clean";
    }
}

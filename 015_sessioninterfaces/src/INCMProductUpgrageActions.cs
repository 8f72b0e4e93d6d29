/*
 * Upgrade contract: Init takes a managed object name and the old installation path; other members
 * give the old repository path and whether to ask about copying dumps, copy dumps and extensions
 * between two paths, and store a new repository path. The second interface adds an install step.
 */
namespace sessioninterfaces
{
    public interface INCMProductUpgrageActions
    {
        string OldRepositaryPath { get; }
        bool NeedToAskUserAboutDumpCopying { get; }

        void PerformCopyDumpsAndExtensions(string from_, string to_);

        void Init(string MOName,
                  string OldApplicationInstallationPath);

        void StoreNewRepositoryPathAndMoveProfile(string new_repos);
    }

    public interface INCMProductUpgrageActions2 : INCMProductUpgrageActions
    {
        void PerformInstallAction();
    }
}

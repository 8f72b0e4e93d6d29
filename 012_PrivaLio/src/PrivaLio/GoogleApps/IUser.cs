/*
 * Contract for a user object that can report its name as a string.
 */
namespace PrivaLio.GoogleApps
{
	public interface IUser
	{
		string GetName();
	}
}

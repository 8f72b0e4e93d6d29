/*
 * Generic check that returns true or false and passes out an error text.
 */
namespace sessioninterfaces
{
	public interface IValidator<T>
	{
		bool Validate(T item, out string errorText);
	}
}

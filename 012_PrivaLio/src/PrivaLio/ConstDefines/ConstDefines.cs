// The namespace PrivaLio.ConstDefines is imported by src/CRVM/Misc.cs, which uses no type of it;
// it is declared here so that the using resolves.
namespace PrivaLio.ConstDefines
{
}

// The namespace PrivaLio.Crypt.Hash is imported by src/CRVM/Misc.cs, which uses no type of it;
// it is declared here so that the using resolves.
namespace PrivaLio.Crypt.Hash
{
}

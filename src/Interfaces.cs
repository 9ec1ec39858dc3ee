// CardsData.cs imports TPB.Interfaces but uses nothing from it; declaring the
// namespace is enough for the using directive to resolve.
namespace TPB.Interfaces
{
}

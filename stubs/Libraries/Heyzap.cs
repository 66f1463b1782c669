// Stand-in for the Heyzap ads SDK: no ad service here. GameManager only names the namespace.
namespace Heyzap
{
    static class HeyzapAds { }
}

// Stand-in for the ImpactReaction asset: GameManager only names the namespace.
namespace ImpactReaction
{
    static class ImpactReactionAsset { }
}

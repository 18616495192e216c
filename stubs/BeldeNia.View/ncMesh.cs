// Stand-in for BeldeNia.View.ncMesh, the closed renderer's triangle mesh of a part (see ncView.cs beside it): not
// rebuilt here. GarnoRen.ncView only hands a list of them on to the renderer (LoadParts), and the stand-in renderer
// draws no parts, so it holds nothing.
namespace BeldeNia.View
{
    public class ncMesh
    {
    }
}

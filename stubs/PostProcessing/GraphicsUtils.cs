// Stand-in for the post-processing stack's GraphicsUtils: only Destroy, which MaterialFactory calls.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys the object at the end of the frame, as in play mode.</summary>
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}

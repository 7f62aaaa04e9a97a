namespace PriviZo.FlyingText3D.Triangulation
{
    /// <summary>
    /// A point of a contour or of a triangulated mesh.
    /// </summary>
    public struct Vertex
    {
        public double x;
        public double y;
        public double z;

        public Vertex(double x, double y) : this(x, y, 0)
        {
        }

        public Vertex(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}

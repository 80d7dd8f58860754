// Stand-in for the Unity engine's math types: UnityEngine.Rect, a 2D rectangle (x, y, width, height).
using System;
using System.Globalization;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size)
            : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        // Setting one edge keeps the opposite edge where it is.
        [JsonIgnore]
        public float xMin
        {
            get => x;
            set => (x, width) = (value, x + width - value);
        }

        [JsonIgnore]
        public float xMax
        {
            get => x + width;
            set => width = value - x;
        }

        [JsonIgnore]
        public float yMin
        {
            get => y;
            set => (y, height) = (value, y + height - value);
        }

        [JsonIgnore]
        public float yMax
        {
            get => y + height;
            set => height = value - y;
        }

        [JsonIgnore]
        public Vector2 position
        {
            get => new Vector2(x, y);
            set => (x, y) = (value.x, value.y);
        }

        [JsonIgnore]
        public Vector2 size
        {
            get => new Vector2(width, height);
            set => (width, height) = (value.x, value.y);
        }

        [JsonIgnore]
        public Vector2 center
        {
            get => new Vector2(x + width / 2f, y + height / 2f);
            set => (x, y) = (value.x - width / 2f, value.y - height / 2f);
        }

        // The minimum edges are inside, the maximum edges are not.
        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        /// <summary>
        /// This compares with float.Equals, so NaN fields count as equal; Unity's Rect compares its
        /// fields with ==, where NaN never matches.
        /// </summary>
        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

        public bool Equals(Rect other) => x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
        }
    }
}

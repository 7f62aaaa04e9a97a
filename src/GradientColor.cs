using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// A gradient filling: Linear runs at angle (degrees), Ray spreads from direction; aperture
    /// holds the stops in order, each a colour at a position from 0 to 1.
    /// </summary>
    [Serializable]
    public class GradientColor : ICloneable
    {
        [Serializable]
        public class Stop
        {
            public Color32 color;
            public float position;

            public Stop()
            {
            }

            public Stop(Color32 color, float position)
            {
                this.color = color;
                this.position = position;
            }
        }

        public float angle = 0f;
        public GradientColorType graidentType = GradientColorType.Linear;
        public GradientDirection direction = GradientDirection.Center;
        public List<Stop> aperture = new List<Stop>();

        public object Clone()
        {
            GradientColor clone = (GradientColor)MemberwiseClone();
            clone.aperture = new List<Stop>();
            foreach (Stop stop in aperture)
            {
                clone.aperture.Add(new Stop(stop.color, stop.position));
            }
            return clone;
        }
    }
}

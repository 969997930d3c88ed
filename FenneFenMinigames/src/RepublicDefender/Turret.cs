/*
 * Plain record pairing a selectable turret's ID with its image and object.
 */
using System;
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    public class Turret
    {
        public int ID { get; set; }
        public Texture Img { get; set; }
        public GameObject Object { get; set; }
    }
}

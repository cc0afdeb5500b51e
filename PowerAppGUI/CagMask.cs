using System;
using System.Collections.Generic;

namespace PowerAppGUI
{
   /// <summary>
   /// A limit mask: the list of its points.
   /// </summary>
   public class CagMask
   {
      private List<CagMaskPoint> agPoints = new List<CagMaskPoint>();

      public List<CagMaskPoint> Points
      {
         get { return agPoints; }
      }  // Points property
   }  // CagMask class
}  // PowerAppGUI namespace

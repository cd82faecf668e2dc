/*
 * Holds the geometric and descriptive data for one element of an energy analysis, and decodes a
 * hyphen-separated name into orientation, adjacent room, exposure and type. Orientation, ToRoom,
 * Exposure and Type stay null until ParseName runs. OriginatingElement links the record back to
 * the Revit element it came from. agaEnergyAnalysisAdditionalObject extends the same record with a
 * spatial element, a list of objects and an additional-object type.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

using MelreRel.ElementExtentions;
using MelreRel.Utilities.Extensions;

namespace MelreRel.Revit.BuildingEnergy.Analysis.EnergyData
{
    public class agaDataBase : agaEnergyDataBase
    {
        public string Description = null;
        public double Height = 0;
        public double Width = 0;

        public double AreaBrutto = 0;
        public double AreaNetto = 0;
        public double Perimeter = 0;



        public string ToRoom = null;
        public SpatialElement ToRoomSpatialElement = null;
        public string Orientation = null;
        public string Material = null;
        public string Exposure = null;
        public string Type = null;






        public Autodesk.Revit.DB.Element OriginatingElement = null;

        public void ParseName(SpatialElement room, string name, int minusCount)
        {
            // A null name or too few tokens throws, and the empty catch swallows it. Fields
            // assigned before the failure keep their new values and the rest stay unchanged, and
            // the caller gets no signal.
            try
            {
                var ToRoomAktualnaKubatura = room.Number;




                var ToRoomNew = "";
                int I = 0;
                var exposure = "";


                string[] strTab = name.Split(new char[] { '-' });

                Orientation = strTab[I];
                I = I + 1;

                string TorRoomOld = strTab[I];
                if (minusCount > -1)
                {
                    for (int i = 0; i < minusCount; i++)
                    {
                        I = I + 1;
                        TorRoomOld = TorRoomOld + "-" + strTab[I];
                    }
                }


                var TorRoomNew = "";
                I = I + 1;
                var nextInfo = strTab[I];


                if (nextInfo == "E" || nextInfo == "I" || nextInfo == "U")
                {
                    exposure = nextInfo;
                }
                else
                {
                    TorRoomNew = nextInfo;
                    if (minusCount > -1)
                    {
                        for (int i = 0; i < minusCount; i++)
                        {
                            I = I + 1;
                            TorRoomNew = TorRoomNew + "-" + strTab[I];
                        }
                    }

                    if (TorRoomNew != ToRoomAktualnaKubatura)
                    {
                        ToRoomNew = TorRoomNew;
                    }
                    else
                    {
                        ToRoomNew = TorRoomOld;
                    }

                    I = I + 1;
                    exposure = strTab[I];
                }

                ToRoom = ToRoomNew;
                Exposure = exposure;

                I = I + 1;
                Type = strTab[I];
            }
            catch
            {
            }
        }
    }

    public class agaEnergyAnalysisAdditionalObject : agaDataBase
    {
        public SpatialElement SpatialElement = null;
        public List<object> Objects = null;
        public EnergyAnalysisAdditionalObjectTypeEnum AdditionalObjectType;
        public string Name = null;

        public agaEnergyAnalysisAdditionalObject() { }

        public agaEnergyAnalysisAdditionalObject(SpatialElement SpatialElement, List<object> Objects, EnergyAnalysisAdditionalObjectTypeEnum AdditionalObjectType)
        {
            this.SpatialElement = SpatialElement;
            this.Objects = Objects;
            this.AdditionalObjectType = AdditionalObjectType;
        }
    }
}

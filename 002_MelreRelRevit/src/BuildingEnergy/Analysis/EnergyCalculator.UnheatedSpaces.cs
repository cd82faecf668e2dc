/*
 * Finds the spaces in the energy analysis that Get_WarmSpace reports as not heated, pairs each
 * with the UniqueId of its room, and iteratively recalculates a temperature parameter on them.
 * RecalculateUnheatedTeta writes starting values to the spaces, then classifies their surfaces as
 * Heated, UnHeated or External (plus corner additional objects) into the shared _listToRoom field.
 * It then runs cycleCount passes of RecalculateUnheatedTeta4Space, one call per room group,
 * regenerating the document after each pass. RecalculateUnheatedTetaInit does the same filtering
 * and _listToRoom building without writing values, and returns the spaces and distinct room ids
 * through its ref parameters. _listToRoom is built only while it is null, so whichever method runs
 * first fills it and the other reuses it.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MelreRel.Revit.Extentions;
using MelreRel.Revit.Extentions.Common;

using MelreRel.Geometry;
using Autodesk.Revit.DB;
using MelreRel.ElementExtentions;
using MelreRel.Revit.BuildingEnergy.Analysis.EnergyData;
using MelreRel.ElementUtils;
using MelreRel.Revit.UnitUtilities;
using MelreRel.ProgressBar;
using Ac.Mui;
using Autodesk.Revit.DB.Architecture;

namespace MelreRel.Revit.BuildingEnergy.Analysis
{
    public partial class EnergyCalculator
    {
        /// <summary>
        /// Returns false only when RecalculateUnheatedTeta4Space fails for a room group, and true
        /// otherwise, including when no space is unheated; cycleCount sets how many passes over all
        /// room groups are run.
        /// </summary>
        public bool RecalculateUnheatedTeta(string tetaParameterName, int cycleCount, string initialValueFromField = null)
        {
            Progress.SetStatus(Localization.GetString("message003"));
            Progress.ProgressMargue();
            Progress.HideCancelButton();
            var parameterName = tetaParameterName;
            var bTeta = false;

            // A null name selects the Teta_it parameter and sets bTeta, which is handed to every
            // RecalculateUnheatedTeta4Space call.
            if (tetaParameterName == null)
            {
                bTeta = true;
                parameterName = EnergyParametersConstantsBE.Teta_it_ParameterName;
            }


            // unheated spaces in energy analysis with the unique id of their room
            var unheatedSpaces = _energyData.Spaces.Select(space => new { space, heated = Get_WarmSpace(space.SpatialElement) })
                .Select(d => new { d, ei = new ElementInfoCS(d.space.SpatialElement, true) })
                .Select(d => new { d, room = d.ei?.Room })
                .Select(d => new { d, roomUid = d.room?.UniqueId })
                .Where(d => !d.d.d.d.heated)
                .Select(d => new { d.roomUid, space = d.d.d.d.space })
                ;

            // Default start value is 0 °C converted to Revit internal units, written to every
            // unheated space unless a source field is named.
            double initialValue = UnitsToApiConversionExtensionMethods.DUT_CELSIUS_ToApi(0);



            foreach (var item in unheatedSpaces)
            {
                // With a field name, each space's own value of that field becomes its starting
                // value instead of 0 °C.
                if (!string.IsNullOrEmpty(initialValueFromField))
                {
                    initialValue = item.space.SpatialElement.GetParameterValueAsDoubleNotNullable(initialValueFromField);
                }
                item.space.SpatialElement.SetParameterValue(parameterName, initialValue);
            }

            // Regenerates so the written start values are in the model before the query is
            // enumerated again below.
            _document.RegenerateDocument();


            GC.Collect();


            // unheatedSpaces is a deferred LINQ query; Count() and each later foreach rerun
            // Get_WarmSpace and ElementInfoCS for every space, so a change in heated state between
            // passes changes which spaces are returned.
            if (unheatedSpaces.Count() == 0) return true;

            // list of distinct rooms
            var distinctRoomUids = unheatedSpaces.Select(item => item.roomUid).Distinct().ToList();


            // set start teta to rooms also teta for unheated roo,
            foreach (var item in unheatedSpaces)
            {
                // set a initial teta value to the parameter field in revit and in model

                var room = item.space.SpatialElement;


                // For HVACTemperature and Numeric this overwrites the start value just written;
                // any other method keeps the value from the first loop.
                switch (_tetaCalculationMethod)
                {
                    case TetaCalculationMethodEnum.HVACTemperature:
                        room.SetParameterValue(parameterName, this._tetaE);
                        break;
                    case TetaCalculationMethodEnum.Numeric:
                        room.SetParameterValue(parameterName, this._teta_et_Celcius);
                        break;
                    default:
                        break;
                }



                // SetFiGain takes the space by ref, so a local copy is passed rather than the
                // anonymous-type property.
                if (UseFiGain4Unheated)
                {
                    var space = item.space;
                    SetFiGain(ref space);
                }
            }

            _document.Regenerate();



            // Built only once; if it already exists from an earlier call, its heated and unheated
            // classification is reused even if the heating state has since changed.
            if (this._listToRoom == null)
            {
                this._listToRoom = new List<EnergySurfacesData>();
                foreach (var ei in unheatedSpaces)
                {
                    if (ei.space.AdditionalObjects != null)
                    {
                        foreach (var item in ei.space.AdditionalObjects)
                        {
                            if (item.AdditionalObjectType == EnergyAnalysisAdditionalObjectTypeEnum.Corner)
                            {
                                this._listToRoom.Add(new EnergySurfacesData(ei.space, null, null, item, ToRoomTypeEnum.External, EnergySurfacesDataTypeEnum.AdditionalObject));
                            }
                        }

                    }



                    foreach (var surface in ei.space.Surfaces)
                    {

                        // A surface with a neighbouring spatial element is classified by that
                        // neighbour's heated state; a surface with no neighbour counts as
                        // External.
                        if (surface.ToRoomSpatialElement != null)
                        {
                            if (Get_WarmSpace(surface.ToRoomSpatialElement))
                            {
                                AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.Heated);
                                continue;
                            }
                            else
                            {
                                AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.UnHeated);
                                continue;
                            }
                        }

                        AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.External);

                    }
                }
            }

            // Fhg stays 0.0 and is passed unchanged to every per-room calculation.
            var Fhg = 0.0;






            // This lists unheated spaces that border other unheated spaces, ordered by how many such
            // surfaces they have; here it only feeds allSpaces.
            var spacesWithUnheatedNeighbours = this._listToRoom.Where(item => item.ToRoomType == ToRoomTypeEnum.UnHeated)
                .GroupBy(item => item.Space)
                .Select(g => new { g, count = g.Count() })
                .OrderBy(d => d.count)
                .Select(d => new { Space = d.g.Key, d.count })
                ;

            // The HashSet removes spaces found in both sources, and its count sizes the progress
            // bar.
            HashSet<agaEnergyAnalysisSpace> allSpaces = new HashSet<agaEnergyAnalysisSpace>();

            foreach (var item in spacesWithUnheatedNeighbours)
            {
                allSpaces.Add(item.Space);
            }

            foreach (var item in unheatedSpaces)
            {
                allSpaces.Add(item.space);
            }

            // Progress is sized per space but advanced once per room group, e.g. 4 unheated spaces
            // in 2 rooms with cycleCount 3 gives a range of 12 but only 6 ProgressNext calls.
            Progress.ProgressInit(allSpaces.Count() * cycleCount);
            // Each pass handles every room group, then regenerates so the next pass reads the
            // temperatures written in this one.
            for (int cycle = 0; cycle < cycleCount; cycle++)
            {
                foreach (var roomUid in distinctRoomUids)
                {
                    // Spaces without a room have a null roomUid; Distinct keeps one null entry and
                    // == matches null, so they are computed together as one group.
                    var spaces = unheatedSpaces.Where(item => item.roomUid == roomUid);
                    var spacesList = new List<agaEnergyAnalysisSpace>();
                    foreach (var space in spaces)
                    {
                        spacesList.Add(space.space);
                    }
                    try
                    {
                        // Any exception while reading the first space's number for the progress
                        // label is ignored, so the label never stops the calculation.
                        Progress.SetComment(spacesList[0].SpatialElement.Number);
                    }
                    catch (Exception)
                    {
                    }

                    // The first failing room group ends the whole calculation at once, skipping
                    // the remaining groups and passes and the progress reset below.
                    if (!RecalculateUnheatedTeta4Space(spacesList, _listToRoom, Fhg, parameterName, bTeta))
                    {
                        return false;
                    }

                    Progress.ProgressNext();
                }
                _document.RegenerateDocument();
            }





            // Clears the room label and switches the progress bar back to marquee mode after all
            // passes.
            Progress.SetComment("");
            Progress.ProgressMargue();

            return true;
        }

        /// <summary>
        /// Returns true on success, even when no space is unheated, and false if any exception is
        /// thrown, in which case qSpaces and qRoomsIds may already have been replaced.
        /// </summary>
        public bool RecalculateUnheatedTetaInit(ref List<acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData> qSpaces, ref List<string> qRoomsIds)
        {
            try
            {
                // unheated spaces in energy analysis with the unique id of their room
                var unheatedSpaces = _energyData.Spaces.Select(space => new { space, heated = Get_WarmSpace(space.SpatialElement) })
                .Select(d => new { d, ei = new ElementInfoCS(d.space.SpatialElement, true) })
                .Select(d => new { d, room = d.ei?.Room })
                .Select(d => new { d, roomUid = d.room?.UniqueId })
                .Where(d => !d.d.d.d.heated)
                .Select(d => new { d.roomUid, space = d.d.d.d.space })
                ;



                qSpaces = new List<acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData>();


                foreach (var s in unheatedSpaces)
                {
                    var info = new acEnergyAnalysisDetailModel.EnergyAnalysisUnheatedSpacesData()
                    {
                        roomUid = s.roomUid,
                        space = s.space,
                    };
                    // Marks the shared space object itself as unheated, so the flag is visible
                    // wherever that space is used later.
                    info.space.IsUnheted = true;

                    qSpaces.Add(info);
                }
                // Room ids come from the materialized list, so they match qSpaces exactly, one id
                // per room, including a single null for spaces without a room.
                qRoomsIds = qSpaces.Select(item => item.roomUid).Distinct().ToList();



                // With no unheated spaces both lists are returned empty and _listToRoom is left as
                // it was.
                if (qSpaces.Count() == 0) return true;




                // Same surface classification as in RecalculateUnheatedTeta, here driven by the
                // materialized qSpaces list.
                if (this._listToRoom == null)
                {
                    this._listToRoom = new List<EnergySurfacesData>();
                    foreach (var ei in qSpaces)
                    {
                        if (ei.space.AdditionalObjects != null)
                        {
                            foreach (var item in ei.space.AdditionalObjects)
                            {
                                if (item.AdditionalObjectType == EnergyAnalysisAdditionalObjectTypeEnum.Corner)
                                {
                                    this._listToRoom.Add(new EnergySurfacesData(ei.space, null, null, item, ToRoomTypeEnum.External, EnergySurfacesDataTypeEnum.AdditionalObject));
                                }
                            }

                        }



                        foreach (var surface in ei.space.Surfaces)
                        {

                            if (surface.ToRoomSpatialElement != null)
                            {
                                if (Get_WarmSpace(surface.ToRoomSpatialElement))
                                {
                                    AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.Heated);
                                    continue;
                                }
                                else
                                {
                                    AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.UnHeated);
                                    continue;
                                }
                            }

                            AddList2RoomItem(ref _listToRoom, ei.space, surface, ToRoomTypeEnum.External);

                        }
                    }
                }




                return true;
            }
            catch (Exception)
            {


            }


            // Reached only after an exception was caught and discarded inside the try block.
            return false;
        }
    }


}

/*
 * Runs a modal popup for picking and maintaining one kind of filter code: work types, occupancy
 * types, inspection results or review results, chosen by a group type kept in applet state.
 * InitView stores the caller's group type, initial type and initial code in state and adds the
 * matching code collection under a fixed component ID. When a parent record is given, it also
 * refills the shared filter group collection with the groups that limit which codes apply, and
 * then opens the modal page. Once the page loads, InitialLoad and the search handlers call
 * LoadFilterCode. LoadFilterCode rebuilds the code collection through the group link tables when
 * filter groups are present, or from the code table when none are. The grid handlers copy the
 * first added or updated row into a component, save or delete it, and reload the grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup applet whose settings live in applet state through GetStateValue and SaveStateValue
	/// rather than in fields, so they survive between requests until CleanUpStateSettings clears
	/// them. Components are shared with the page through CompList under the two ID constants below.
	/// </summary>
	public class UseFilterCodePopupApplet : ChildVisualApplet
	{
		#region Class Constants
		/// <summary>
		/// Component ID of the code collection for the current group type. InitView adds it, and
		/// LoadFilterCode, OnClear and the grid read it back by this ID.
		/// </summary>
		private const string m_FilterCodeCollection = "FilterCodeCollection";
		/// <summary>
		/// Component ID of the filter group collection. SetDefaultValues adds it and InitView
		/// refills it. While it holds any group, LoadFilterCode limits the codes to those linked to
		/// its groups.
		/// </summary>
		private const string m_FilterGroupCollection = "FilterGroupCollection";
		#endregion

		/// <summary>
		/// Window title passed to OpenModalWindow. It is a plain field rather than state, so it
		/// only matters in the request where InitView sets it and opens the window. If the group
		/// type matches no branch, the default text is used.
		/// </summary>
		private string popupTitle = "Filter Code";

		#region Constructor
		public UseFilterCodePopupApplet()
		{
		}
		#endregion

		#region Protected Properties
		/// <summary>
		/// Chooses the modal page from the group type. OccupancyType and FilterCodeGroupType share
		/// the occupancy page, so both popups use one page.
		/// </summary>
		protected override string PageUrl
		{
			// For None or any other group type, no branch matches and the bare base PagePath is
			// returned.
			get
			{
				// if we need to use different pages due to functionality 
				// (and thereby display differences) we would make that check 
				// and return the applicable url.

				string sPath = base.PagePath;

				if(FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
				{
					sPath = sPath + "/UseFilterWorkTypePopup.aspx";
				}
				else if(FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType || FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
				{
					sPath = sPath + "/UseFilterOccupancyTypePopup.aspx";
				}
				else if(FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
				{
					sPath = sPath + "/UseFilterInspectionResultPopup.aspx";
				}
				else if(FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
				{
					sPath = sPath + "/UseFilterReviewResultPopup.aspx";
				}

				return sPath;
			}
		}

		/// <summary>
		/// Returns None when nothing has been saved. This value selects the branch in PageUrl,
		/// LoadFilterCode and every grid handler. None matches none of them, so those handlers then
		/// do no type-specific work.
		/// </summary>
		protected CDRFilterCodeGroupType FilterCodeGroupType
		{
			get
			{
				if(GetStateValue("FilterCodeGroupType") == null)
				{
					return CDRFilterCodeGroupType.None;
				}
				else
				{
					return (CDRFilterCodeGroupType)GetStateValue("FilterCodeGroupType");
				}
			}
			set
			{
				SaveStateValue("FilterCodeGroupType", value);
			}
		}
		
		/// <summary>
		/// Code typed by the caller. InitialLoad uses it to prefill ebCode and as the code filter
		/// for the first search. It returns an empty string when unset.
		/// </summary>
		protected string InitialCode
		{
			get
			{
				if(GetStateValue("InitialCode") == null)
				{
					return "";
				}
				else
				{
					return (string)GetStateValue("InitialCode");
				}
			}
			set
			{
				SaveStateValue("InitialCode", value);
			}
		}
		
		/// <summary>
		/// Parent key given as a string. InitView reads it as an application type ID for Worktype
		/// and FilterCodeGroupType, and as a work type code for OccupancyType.
		/// </summary>
		protected string InitialType
		{
			get
			{
				if(GetStateValue("InitialType") == null)
				{
					return "";
				}
				else
				{
					return (string)GetStateValue("InitialType");
				}
			}
			set
			{
				SaveStateValue("InitialType", value);
			}
		}

		/// <summary>
		/// Numeric parent key used by the inspection and review branches, which act only when it is
		/// greater than 1. The default of 1 therefore means no parent. For example, a stored key of
		/// 5 loads the inspection or review type with key 5, while 1 skips the group lookup.
		/// </summary>
		protected int InitialTypeKey
		{
			get
			{
				if(GetStateValue("InitialTypeKey") == null)
				{
					return 1;
				}
				else
				{
					return (int)GetStateValue("InitialTypeKey");
				}
			}
			set
			{
				SaveStateValue("InitialTypeKey", value);
			}
		}
	
		/// <summary>
		/// Optional application type that only the three-string InitView overload sets. When it is
		/// empty, the OccupancyType branch of InitView does not restrict its filter group searches
		/// by application type.
		/// </summary>
		protected string ApplicationType
		{
			get
			{
				if(GetStateValue("ApplicationType") == null)
				{
					return "";
				}
				else
				{
					return (string)GetStateValue("ApplicationType");
				}
			}
			set
			{
				SaveStateValue("ApplicationType", value);
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Makes sure the filter group collection exists before InitView or LoadFilterCode looks it
		/// up. The GetByID check keeps a second call from adding another component under the same
		/// ID.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// Pass the result up to the parent class.
			Result result = base.SetDefaultValues();

			// Ask the CompList (Component List) to get the object with ID = m_FilterGroupCollection
			// If one does not exist, CompList will the return null.
			if(CompList.GetByID(m_FilterGroupCollection) == null)
			{
				// Add a new component into the CompList
				CompList.Add("Welririx.CDR.Use.FilterGroupCollection", m_FilterGroupCollection);
			}

			return result;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Overload for the occupancy popup. It stores ApplicationType before delegating, because
		/// the OccupancyType branch reads that property when it builds its searches. The work type
		/// string becomes the initial type.
		/// </summary>
		public Result InitView(string sApplicationType, string sWorkType, string sOccupancyType)
		{
			ApplicationType = sApplicationType;
			
			return InitView(CDRFilterCodeGroupType.OccupancyType, sWorkType, sOccupancyType);
		}

		/// <summary>
		/// Saves the popup settings to state, then runs the branch for the group type. Each branch
		/// sets the title, adds the code collection component and, when a parent key is present,
		/// loads the parent and refills the filter group collection. Any group with ShowAllCode set
		/// makes the branch empty that collection, which lets LoadFilterCode list every code. The
		/// modal window opens only when the result is still a success. An exception is shown in an
		/// error box, and the result is returned as it stood.
		/// </summary>
		public Result InitView(CDRFilterCodeGroupType type, object initialType, string initialCode)
		{
			Result oResult = Result.Success;

			// Query builders: the first is the main filter, and the second and third hold the two
			// parallel searches of the OccupancyType branch.
			DBOperativeCollection oOperativeCollection = new DBOperativeCollection();
			DBOperativeCollection oOperativeCollection2 = new DBOperativeCollection();
			DBOperativeCollection oOperativeCollection3 = new DBOperativeCollection();

			try
			{
				FilterCodeGroupType = type;
				// A string goes to InitialType and an Int32 to InitialTypeKey. Any other value,
				// null included, changes neither, so a value stored by an earlier call stays until
				// state is cleaned up.
				if(initialType is string)
				{
					InitialType = Converter.CastToString(initialType);
				}
				else if(initialType is Int32)
				{
					InitialTypeKey = Converter.CastToInt(initialType);
				}
				InitialCode = initialCode;

				// Work type popup: InitialType names the application type whose work type groups
				// restrict the codes.
				if (type == CDRFilterCodeGroupType.Worktype)
				{
					popupTitle = "Work Types";
					
					CompList.Add("Welririx.CDR.Use.WorkTypeCollection", m_FilterCodeCollection);

					// Load details container
					if (InitialType != null && InitialType.Trim() != "")
					{
						// The application type is loaded by ID to obtain its key, which the group
						// query below needs.
						IApplicationType oApplType = (IApplicationType) NewComponent("Welririx.CDR.Use.ApplicationType");
						oApplType.ApplicationType = InitialType;
						oResult = oApplType.LoadByID();

						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							IFilterGroupCollection oSrchFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oFilterGroups = (IFilterGroupCollection) CompList.GetByID(m_FilterGroupCollection);

							if (oFilterGroups != null && oSrchFilterGroups != null)
							{
								// Emptied before refilling so that groups from an earlier InitView
								// do not remain in the shared collection.
								oFilterGroups.Clear();

								// find the filter groups relevent to the app type
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.Worktype));
								// Selects groups of type Worktype that are linked to this
								// application type.
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.Equal, oApplType.ApplicationTypeKey));
								oResult = oSrchFilterGroups.Load(oOperativeCollection);
						
								bool bAll = false;
								// Groups are copied in load order up to and including the first
								// show-all group. For groups A, B (show all) and C, A and B are
								// added, the loop stops, and the clear below leaves the list
								// empty.
								foreach (IFilterGroup fg in oSrchFilterGroups)
								{
									// add it to the dropdown
									oResult += oFilterGroups.Add(fg);

									// if it is a show all, we have to stop
									if (fg.ShowAllCode)
									{
										bAll =true;
										break;
									}
								}
								
								// An empty collection makes LoadFilterCode skip the group link
								// tables and load every code.
								if(bAll)
								{
									// if this is a show all, then clear the list so the dropdown doesn't appear
									oResult += oFilterGroups.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.OccupancyType)
				{
					popupTitle = "Occupancy Types";

					CompList.Add("Welririx.CDR.Use.OccupancyTypeCollection", m_FilterCodeCollection);
					
					// Load details container
					if (InitialType != null && InitialType.Trim() != "")
					{
						// Occupancy popup: InitialType holds a work type code, which is loaded by
						// key to confirm that the work type exists before any group search.
						IWorkType oWorkType = (IWorkType) NewComponent("Welririx.CDR.Use.WorkType");
						oWorkType.Code = InitialType;
						oResult = oWorkType.LoadByKey();

						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							// Two search collections feed one combined query, and the shared
							// collection receives the final occupancy groups.
							IFilterGroupCollection oRelevantFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oSrchWorkTypeAndShowAllFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oACD_FilterGroupCollection = (IFilterGroupCollection) CompList.GetByID(m_FilterGroupCollection);
							
							if (oACD_FilterGroupCollection != null && oRelevantFilterGroups != null && oSrchWorkTypeAndShowAllFilterGroups != null)
							{
								oACD_FilterGroupCollection.Clear();

								Result oSrchWorkTypeAndShowAllFilterGroupsResult = Result.Success;
								Result oRelevantFilterGroupsResult = Result.Success;
								// Keys of work type groups already turned into query clauses, so a
								// group found by both searches is used once.
								System.Collections.ArrayList arrFilterGroupKeys = new System.Collections.ArrayList();

								// find the filter groups relevent to the app type
                                if (ApplicationType != "") 
								{
									// When an application type was given, both searches gain the
									// same application type condition, so each search is limited
									// to groups linked to it.
									IApplicationType oApplicationType = (IApplicationType) NewComponent("Welririx.CDR.Use.ApplicationType");
									oApplicationType.ApplicationType = ApplicationType;
									oResult = oApplicationType.LoadByID();

									if (oResult.IsSuccess && !oResult.IsNoDataFound) 
									{
										oOperativeCollection3.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.Equal, oApplicationType.ApplicationTypeKey));
										oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.Equal, oApplicationType.ApplicationTypeKey));
									}
								}
								
								// find the filter groups relevent to the work types
								oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.Worktype));
								// Search two: work type groups linked to this work type.
								oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.WorkTypeLinks.WorkType", ComparisonOperator.Equal, oWorkType.Code));

								//Find the filter groups with the show all flag set.
								oOperativeCollection3.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.Worktype));
							
								// Search three: work type groups flagged show all, with no work
								// type condition. Their occupancy groups are included whatever
								// work type was chosen.
								oOperativeCollection3.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ShowAllCode", ComparisonOperator.Equal, "Y"));
								
								// Each result variable receives the load result of the other
								// collection. The check below needs both loads to succeed, so the
								// pairing does not change the outcome.
								oSrchWorkTypeAndShowAllFilterGroupsResult = oRelevantFilterGroups.Load(oOperativeCollection2);
								oRelevantFilterGroupsResult = oSrchWorkTypeAndShowAllFilterGroups.Load(oOperativeCollection3);

								if (oSrchWorkTypeAndShowAllFilterGroupsResult.IsSuccess && oRelevantFilterGroupsResult.IsSuccess)
								{
									// When neither search found a group, the shared collection
									// stays empty, so every occupancy type can be listed.
									if(oSrchWorkTypeAndShowAllFilterGroupsResult.IsNoDataFound && oRelevantFilterGroupsResult.IsNoDataFound)
									{
										oResult += oACD_FilterGroupCollection.Clear();
									}
									else
									{
										// Fresh filter made of one nested clause per work type
										// group. Each clause requires GroupType OccupancyType and
										// an ApplWorkGroup link to that group, and the clauses are
										// joined with OR.
										oOperativeCollection = new DBOperativeCollection();
										

										foreach (IFilterGroup fg in oRelevantFilterGroups) 
										{
											// For example, if key 7 comes back from both searches,
											// only its first occurrence adds a clause.
											if (!arrFilterGroupKeys.Contains(fg.FilterGroupKey)) 
											{
												oOperativeCollection2 = new DBOperativeCollection();
												oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.OccupancyType));
												oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.Equal, fg.FilterGroupKey));
												oOperativeCollection.Add(new IDOpNestCollection(oOperativeCollection2, Concatinator.AND, Concatinator.OR));
												arrFilterGroupKeys.Add(fg.FilterGroupKey);
											}
										}
										
										foreach (IFilterGroup fg in oSrchWorkTypeAndShowAllFilterGroups) 
										{
											if (!arrFilterGroupKeys.Contains(fg.FilterGroupKey)) 
											{
												oOperativeCollection2 = new DBOperativeCollection();
												oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.OccupancyType));
												oOperativeCollection2.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.Equal, fg.FilterGroupKey));
												oOperativeCollection.Add(new IDOpNestCollection(oOperativeCollection2, Concatinator.AND, Concatinator.OR));
												arrFilterGroupKeys.Add(fg.FilterGroupKey);
											}
										}	
										
										// The search collection is emptied and reused to load the
										// occupancy groups that match the combined filter.
										oRelevantFilterGroups.Clear();
									
										oResult = oRelevantFilterGroups.Load(oOperativeCollection);

										// Applies the same rule as the work type branch: groups
										// are added until the first show-all group, and then the
										// collection is cleared.
										if (oResult.IsSuccess && !oResult.IsNoDataFound)
										{
											// add the list of filter groups to the dropdown global 
											bool bAll = false;
											foreach (IFilterGroup fg in oRelevantFilterGroups)
											{
												// add it to the dropdown
												oResult += oACD_FilterGroupCollection.Add(fg);

												// if it is a show all, we have to stop
												if (fg.ShowAllCode)
												{
													bAll = true;
													break;
												}
											}

											if(bAll)
											{
												// if this is a show all, then clear the list so the dropdown doesn't appear
												oResult = oACD_FilterGroupCollection.Clear();
											}
										}
									}
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.FilterCodeGroupType)
				{
					// Occupancy popup keyed by application type. InitialType is an application
					// type ID, and the occupancy groups come from every work type group linked to
					// it.
					popupTitle = "Occupancy Types";

					CompList.Add("Welririx.CDR.Use.OccupancyTypeCollection", m_FilterCodeCollection);
					
					// Load details container
					if (InitialType != null && InitialType.Trim() != "")
					{
						IApplicationType oAppTypeVar = (IApplicationType) NewComponent("Welririx.CDR.Use.ApplicationType");
						oAppTypeVar.ApplicationType = InitialType;
						oResult = oAppTypeVar.LoadByID();

						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							IFilterGroupCollection oACD_FilterGroupCollection = (IFilterGroupCollection) CompList.GetByID(m_FilterGroupCollection);
							IFilterGroupCollection oSrchShowAllFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection");
                            
							// Both collections are cleared before loading so that nothing from an
							// earlier call is left.
							if (oSrchShowAllFilterGroups != null)
							{
								oSrchShowAllFilterGroups.Clear();
								oACD_FilterGroupCollection.Clear();

								// Find all the show all filter groups for the specified application type.								
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.Worktype));
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.Equal, oAppTypeVar.ApplicationTypeKey));

								
								// Loads the work type groups linked to the application type.
								// ShowAllCode is not part of this filter; it is tested on the
								// occupancy groups in the loop below.
								oResult = oSrchShowAllFilterGroups.Load(oOperativeCollection);

								
								bool bAll = false;

								IFilterGroupCollection oRelevantFilterGroups = (IFilterGroupCollection)NewComponent("Welririx.CDR.Use.FilterGroupCollection");
								
								// Loop through the list of filter groups and find the filter group's related show all applwork data.
								foreach (IFilterGroup fg in oSrchShowAllFilterGroups)
								{
									if( oRelevantFilterGroups != null)
									{
										oRelevantFilterGroups.Clear();
										oOperativeCollection.Clear();

										oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.OccupancyType));
										oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.Equal, fg.FilterGroupKey));
										
										oResult = oRelevantFilterGroups.Load(oOperativeCollection);

										// A show-all occupancy group ends only this inner loop.
										// The outer loop keeps going, but bAll stays true, so the
										// clear below still empties the list.
										foreach (IFilterGroup fg2 in oRelevantFilterGroups)
										{
											if(fg2.ShowAllCode)
											{
												bAll = true;
												break;
											}
											IComponent oFilterGroup = null;
											// Looked up by key so that an occupancy group linked
											// to several work type groups is added once. For
											// groups G1 and G2 that both link occupancy group 12,
											// 12 is added on the first pass and found on the
											// second.
											oResult += oACD_FilterGroupCollection.FindByKey(fg2.FilterGroupKey, ref oFilterGroup);

											if (oFilterGroup == null)
											{
												oACD_FilterGroupCollection.Add(fg2);
											}
										}
									}
								}
								
								// Show all found anywhere, so the collection is emptied and
								// LoadFilterCode lists every occupancy type.
								if(bAll)
								{
									oResult += oACD_FilterGroupCollection.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.InspectionResult)
				{
					// Inspection results popup: the codes are limited by the groups linked to the
					// inspection type key.
					popupTitle = "Inspection Results";

					this.CompList.Add("Welririx.CDR.Use.InspectionResultCollection", m_FilterCodeCollection);
					
					// Keys of 1 or below, including the unset default of 1, skip the group lookup
					// and leave the filter group collection as it was.
					if (InitialTypeKey  > 1)
					{
						IInspectionType oInspectionType = (IInspectionType) NewComponent("Welririx.CDR.Use.InspectionType");
						oInspectionType.InspectionTypeKey = InitialTypeKey;
						oResult = oInspectionType.LoadByKey();

						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							
							IFilterGroupCollection oRelevantFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oACD_FilterGroupCollection = (IFilterGroupCollection) this.CompList.GetByID(m_FilterGroupCollection);
							
							if (oACD_FilterGroupCollection != null)
							{
								if (oRelevantFilterGroups != null)
								{
									// Load the special group type filter group links collection 
									
									oACD_FilterGroupCollection.Clear();
								
									// Selects InspectionResult groups that are linked to the
									// loaded inspection type.
									oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.InspectionResult));
									oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Equal, oInspectionType.InspectionTypeKey));

									oResult = oRelevantFilterGroups.Load(oOperativeCollection);
							
									bool bAll = false;
									// Groups are added up to the first show-all group. If one is
									// found, the collection is cleared below so that every
									// inspection result is listed.
									foreach (IFilterGroup fg in oRelevantFilterGroups) 
									{
										oResult += oACD_FilterGroupCollection.Add(fg);
										if (fg.ShowAllCode)
										{
											bAll =true;
											break;
										}
									}
								
									if(bAll)
									{
										// if this is a show all, then clear the list so the dropdown doesn't appear
										oResult += oACD_FilterGroupCollection.Clear();
									}
								}
							}	
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.ReviewResult)
				{
					// Review results popup: this mirrors the inspection branch, using review type
					// links.
					popupTitle = "Review Results";

					CompList.Add("Welririx.CDR.Use.ReviewResultCollection", m_FilterCodeCollection);

					// Keys of 1 or below skip the group lookup, as in the inspection branch.
					if (InitialTypeKey  > 1)
					{
						IReviewType oReviewType = (IReviewType) NewComponent("Welririx.CDR.Use.ReviewType");
						oReviewType.ReviewTypeKey = InitialTypeKey;
						oResult = oReviewType.LoadByKey();

						if (oResult.IsSuccess && !oResult.IsNoDataFound)
						{
							IFilterGroupCollection oRelevantFilterGroups = (IFilterGroupCollection) NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oACD_FilterGroupCollection = (IFilterGroupCollection) this.CompList.GetByID(m_FilterGroupCollection);

							if (oACD_FilterGroupCollection != null && oRelevantFilterGroups != null)
							{
								// Load the special group type filter group links collection 
								
								oACD_FilterGroupCollection.Clear();
								
								// Selects ReviewResult groups that are linked to the loaded review
								// type.
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType" ,ComparisonOperator.Equal ,CDRFilterCodeGroupType.ReviewResult));
								oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Equal, oReviewType.ReviewTypeKey));

								oResult = oRelevantFilterGroups.Load(oOperativeCollection);
							
								bool bAll = false;
								// Groups are added up to the first show-all group. If one is
								// found, the collection is cleared below so that every review
								// result is listed.
								foreach (IFilterGroup fg in oRelevantFilterGroups) 
								{
									oResult += oACD_FilterGroupCollection.Add(fg);
									if (fg.ShowAllCode)
									{
										bAll =true;
										break;
									}
								}
								
								if(bAll)
								{
									// if this is a show all, then clear the list so the dropdown doesn't appear
									oResult += oACD_FilterGroupCollection.Clear();
								}
							}
						}
					}
				}
				// A failed parent load or group search earlier leaves the result unsuccessful, and
				// the window is not opened.
				if(oResult.IsSuccess)
				{
							
					// Open Modal View

					oResult = OpenModalWindow(PageUrl, 675, 586, popupTitle);

				}
			}
			catch(Exception oException)
			{
				OpenErrorBox(oException);
			}

			return oResult;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Runs when the modal page first loads. It fills the code box from InitialCode, loads the
		/// codes using the stored initial values, and includes the calendar script used by the
		/// grid's date cells.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;

			oResult += base.InitialLoad();

			if (InitialCode != null && InitialCode.Trim() != "")
			{
				EditBox ebCode = (EditBox)FindControl("ebCode");
				if (ebCode != null)
				{
					ebCode.Text = InitialCode;
				}
			}
			// The initial search uses InitialCode and an empty description, not what the edit
			// boxes hold.
			oResult += LoadFilterCode(true);

			// set the calendar pops for this applet
			Page.ScriptMgr.Includes.Add("CALENDAR");

			return oResult;
		}

		/// <summary>
		/// Removes all five settings so that the next InitView starts from the property defaults:
		/// None, empty strings and a key of 1.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("InitialCode");
			ClearStateValue("InitialType");
			ClearStateValue("InitialTypeKey");
			ClearStateValue("FilterCodeGroupType");
			ClearStateValue("ApplicationType");
		}
		
		#endregion

		/// <summary>
		/// RefreshCodeGrid runs LoadFilterCode again before refreshing the grid. The first load
		/// here therefore only decides whether the refresh happens.
		/// </summary>
		public Result OnSearch()
		{
			Result oResult = Result.Success;
		
			oResult = LoadFilterCode(false);

			// Refresh filter code grid
			if(oResult.IsSuccess)
			{
				oResult = RefreshCodeGrid();
			}
			
			return oResult;
		}

		/// <summary>
		/// Returns three values to the caller: the selected grid key, an empty string and the
		/// String value type. With no row selected, the window stays open and Success is returned.
		/// </summary>
		public Result OnSelect()
		{
			Result oResult = Result.Success;
			object[] oReturnValues = new object[3];
			oReturnValues[0] = "";
			oReturnValues[1] = "";
			oReturnValues[2] = EntityValueType.String;
			
			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null && gstFilterCodePopup.SelectedKey != null)
			{
				oReturnValues[0] = gstFilterCodePopup.SelectedKey;
				oResult = CloseModalView(oReturnValues);
			}

			return oResult;
		}

		/// <summary>
		/// Blanks the search boxes, empties the code collection and redraws the grid empty. The
		/// result holds the last SetControlValue result plus the grid refresh.
		/// </summary>
		public Result OnClear()
		{
			Result oResult = Result.Success;

			// Clear all the editboxes
			IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
			// Keys are gathered first so that the control value dictionary is not changed by
			// SetControlValue while it is being enumerated.
			ArrayList delete = new ArrayList();

			while (enumerator.MoveNext())
			{
				// store strings to delete
				if ((enumerator.Value.GetType() == typeof(string)))
					delete.Add(enumerator.Key.ToString());
			}
			
			// Only string values whose key starts with "eb" are cleared. Other controls, such as
			// the effective-only checkbox, keep their values.
			foreach (string s in delete)
			{
				// delete only the controls
				if (s.StartsWith("eb"))
					oResult = SetControlValue(s, "");
			}


			// Clear is hit need to clear the filter code collection object and grid
			IComponentCollection FilterCodeCollection = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			// Emptying the collection before the refresh makes the grid show no rows until the
			// next search.
			if (FilterCodeCollection != null)
			{
				FilterCodeCollection.Clear();
			}
			
			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				oResult += gstFilterCodePopup.Refresh(true);
			}

			return oResult;
		}

		/// <summary>
		/// Rebuilds the code collection for the current group type. When the filter group
		/// collection has groups, it queries that type's group link table and collects the linked
		/// codes. Otherwise it queries the code table directly. Both paths apply the code and
		/// description filters and, by default, the effective date filters. The returned result
		/// reflects the last load or lookup performed.
		/// </summary>
		private Result LoadFilterCode(bool bIsInitialSearch)
		{
			Result oResult = Result.Success;

			string sConfigXMLGroupNode = "";
			string sConfigXMLNode = "";

			// Node names become query path prefixes. For example, OccupancyType with groups
			// filters on "OccupancyTypeGroupLink.OccupancyType.Code", and without groups on
			// "OccupancyType.Code".
			if (FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
			{
				sConfigXMLGroupNode = "WorkTypeGroupLink";
				sConfigXMLNode = "WorkType";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType || 
				FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
			{
				sConfigXMLGroupNode = "OccupancyTypeGroupLink";
				sConfigXMLNode = "OccupancyType";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				sConfigXMLGroupNode = "InspectionResultGroupLink";
				sConfigXMLNode = "InspectionResult";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				sConfigXMLGroupNode = "ReviewResultGroupLink";
				sConfigXMLNode = "ReviewResult";
			}

			IComponentCollection oComponentCollection = 
				(IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			// Shared collections set up by InitView and SetDefaultValues. If either is missing,
			// nothing is loaded.
			IFilterGroupCollection oIFilterGroupCollection = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
			DBOperativeCollection oOperativeCollection = new DBOperativeCollection();

			// Clear the list.
			oResult = oComponentCollection.Clear();

			string sCode = null;
			string sDescription = null;

			// Check component
			if (oResult.IsSuccess && oComponentCollection != null && oIFilterGroupCollection != null)
			{

				// The initial search takes the code from state and no description. Later searches
				// read both from the edit boxes.
				if (bIsInitialSearch) 
				{
					sCode = InitialCode;
					sDescription = "";
				}
				else 
				{
					sCode = (string)GetControlValContaining("ebCode");
					sDescription = (string)GetControlValContaining("ebDesc");
				}

				if (oResult.IsSuccess) 
				{

					// If filtergroups exist, need to populate filter code list only with 
					// filter codes in those groups
					if (oIFilterGroupCollection.Count > 0)
					{
						// One Equal clause per selected group name, nested with OR, so that a link
						// row matches when its group is any of the selected groups.
						DBOperativeCollection oFilterGroupCollection = new DBOperativeCollection();
					
						IWorkTypeGroupLinkCollection oWorkTypeGroupLinkCollection = 
							(IWorkTypeGroupLinkCollection)NewComponent("Welririx.CDR.Use.WorkTypeGroupLinkCollection", CurrentUser);
						IOccupancyTypeGroupLinkCollection oOccupancyTypeGroupLinkCollection = 
							(IOccupancyTypeGroupLinkCollection)NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLinkCollection", CurrentUser);
						IInspectionResultGroupLinkCollection oInspectionResultGroupLinkCollection = 
							(IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.Use.InspectionResultGroupLinkCollection", CurrentUser);
						IReviewResultGroupLinkCollection oReviewResultGroupLinkCollection = 
							(IReviewResultGroupLinkCollection)NewComponent("Welririx.CDR.Use.ReviewResultGroupLinkCollection", CurrentUser);
						
						oFilterGroupCollection = new DBOperativeCollection();

						// Go through the filter group components and add to a filter group collection.
						foreach (IFilterGroup oFilterGroup in oIFilterGroupCollection)
						{
							// Groups are matched by Name, not by key, through the link table's
							// FilterGroup path.
							oFilterGroupCollection.Add(
								new IDOperativeByCommonID("CDR.Use", sConfigXMLGroupNode + ".FilterGroup.Name", 
								ComparisonOperator.Equal, oFilterGroup.Name));
						}

						oOperativeCollection.Add(new IDOpNestCollection(oFilterGroupCollection, 
							Concatinator.OR, Concatinator.AND));

						// Code and description use Like comparisons and are added only when
						// non-blank.
						if (sCode.Trim() != "")
						{
                            oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", 
									sConfigXMLGroupNode + "." + sConfigXMLNode + ".Code",
									ComparisonOperator.Like, sCode));
						}
						if (sDescription.Trim() != "")
						{
							oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", 
								sConfigXMLGroupNode + "." + sConfigXMLNode + ".Description",
								ComparisonOperator.Like, sDescription));
						}
						
						// When the checkbox cannot be found or is ticked, only codes in force
						// today are kept. The effective date must be null or on or before today,
						// and the expiry date must be null or after today, so a code that expires
						// today is excluded.
						string sEffectiveOnly = GetDecoratedName("cbEffectiveOnly");
						if (sEffectiveOnly == null || (bool)GetControlValue(sEffectiveOnly) == true) 
						{
							DBOperativeCollection oEffectiveCondition = new DBOperativeCollection();
							oEffectiveCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLGroupNode + "." + sConfigXMLNode + ".EffectiveDate",
								ComparisonOperator.Null, "null"));
							oEffectiveCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLGroupNode + "." + sConfigXMLNode + ".EffectiveDate",
								ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
							oOperativeCollection.Add(new IDOpNestCollection(oEffectiveCondition, Concatinator.OR, Concatinator.AND));

							DBOperativeCollection oExpireCondition = new DBOperativeCollection();
							oExpireCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLGroupNode + "." + sConfigXMLNode + ".ExpireDate",
								ComparisonOperator.Null, "null"));
							oExpireCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLGroupNode + "." + sConfigXMLNode + ".ExpireDate",
								ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
							oOperativeCollection.Add(new IDOpNestCollection(oExpireCondition, Concatinator.OR, Concatinator.AND));
						}


						// Each link row only names a code, so the code is loaded by key and added
						// once. A code linked to groups A and B yields two link rows but one
						// entry, because FindByKey finds it on the second pass.
						if (FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
						{
							// Load the filter code group link component collection.
							oResult = oWorkTypeGroupLinkCollection.Load(oOperativeCollection);

							// Loop through the group link list and add each linked code once.
							foreach (IWorkTypeGroupLink oLink in oWorkTypeGroupLinkCollection)
							{
								IWorkType oWorkType = (IWorkType)NewComponent("Welririx.CDR.Use.WorkType", CurrentUser);
								oWorkType.Code = oLink.WorkType.Code;
								// The result is overwritten on every pass, so after the loop it
								// reflects the last code lookup.
								oResult = oWorkType.LoadByKey();

								if (oResult.IsSuccess && !oResult.IsNoDataFound)
								{
									IComponent oInstance = null;
									oComponentCollection.FindByKey(oWorkType.Code, ref oInstance);
									if (oInstance == null)
									{
										// then this is a new addition so add it to the list!
										oComponentCollection.Add(oWorkType);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
							FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
						{
							// Load the filter code group link component collection.
							oResult = oOccupancyTypeGroupLinkCollection.Load(oOperativeCollection);
							// Loop through the group link list and add each linked code once.
							foreach (IOccupancyTypeGroupLink oLink in oOccupancyTypeGroupLinkCollection)
							{
								IOccupancyType oOccupancyType = 
								(IOccupancyType)NewComponent("Welririx.CDR.Use.OccupancyType", CurrentUser);
								oOccupancyType.Code = oLink.OccupancyType.Code;
								oResult = oOccupancyType.LoadByKey();

								if (oResult.IsSuccess && !oResult.IsNoDataFound)
								{
									IComponent oInstance = null;
									oComponentCollection.FindByKey(oOccupancyType.Code, ref oInstance);
									if (oInstance == null)
									{
										// then this is a new addition so add it to the list!
										oComponentCollection.Add(oOccupancyType);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
						{
							// Load the filter code group link component collection.
							oResult = oInspectionResultGroupLinkCollection.Load(oOperativeCollection);
							// Loop through the group link list and add each linked code once.
							foreach (IInspectionResultGroupLink oLink in oInspectionResultGroupLinkCollection)
							{
								IInspectionResult oInspectionResult = 
									(IInspectionResult)NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser);
								oInspectionResult.Code = oLink.InspectionResult.Code;
								oResult = oInspectionResult.LoadByKey();

								if (oResult.IsSuccess && !oResult.IsNoDataFound)
								{
									IComponent oInstance = null;
									oComponentCollection.FindByKey(oInspectionResult.Code, ref oInstance);
									if (oInstance == null)
									{
										// then this is a new addition so add it to the list!
										oComponentCollection.Add(oInspectionResult);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
						{
							// Load the filter code group link component collection.
							oResult = oReviewResultGroupLinkCollection.Load(oOperativeCollection);
							// Loop through the group link list and add each linked code once.
							foreach (IReviewResultGroupLink oLink in oReviewResultGroupLinkCollection)
							{
								IReviewResult oReviewResult = 
									(IReviewResult)NewComponent("Welririx.CDR.Use.ReviewResult", CurrentUser);
								oReviewResult.Code = oLink.ReviewResult.Code;
								oResult = oReviewResult.LoadByKey();

								if (oResult.IsSuccess && !oResult.IsNoDataFound)
								{
									IComponent oInstance = null;
									oComponentCollection.FindByKey(oReviewResult.Code, ref oInstance);
									if (oInstance == null)
									{
										// then this is a new addition so add it to the list!
										oComponentCollection.Add(oReviewResult);
									}
								}
							}
						}
					}
					else
					{
						// need to load all of the codes
						if (sCode.Trim() != "")
						{
							// With no groups, the same filters apply directly to the code table's
							// own fields, without the group link prefix.
							oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", 
								sConfigXMLNode + ".Code",
								ComparisonOperator.Like, sCode));
						}
						if (sDescription.Trim() != "")
						{
							oOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", 
								sConfigXMLNode + ".Description",
								ComparisonOperator.Like, sDescription));
						}

						string sEffectiveOnly = GetDecoratedName("cbEffectiveOnly");
						if (sEffectiveOnly == null || (bool)GetControlValue(sEffectiveOnly) == true) 
						{
							DBOperativeCollection oEffectiveCondition = new DBOperativeCollection();
							oEffectiveCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLNode + ".EffectiveDate",
								ComparisonOperator.Null, "null"));
							oEffectiveCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLNode + ".EffectiveDate",
								ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
							oOperativeCollection.Add(new IDOpNestCollection(oEffectiveCondition, Concatinator.OR, Concatinator.AND));

							DBOperativeCollection oExpireCondition = new DBOperativeCollection();
							oExpireCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLNode + ".ExpireDate",
								ComparisonOperator.Null, "null"));
							oExpireCondition.Add(new IDOperativeByCommonID("CDR.Use", sConfigXMLNode + ".ExpireDate",
								ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
							oOperativeCollection.Add(new IDOpNestCollection(oExpireCondition, Concatinator.OR, Concatinator.AND));
						}
						// Loads every code that matches. With no conditions added, the filter is
						// empty.
						oResult = oComponentCollection.Load(oOperativeCollection);
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Reloads the code collection and then redraws the grid. The grid refresh result is
		/// combined with the load result.
		/// </summary>
		private Result RefreshCodeGrid()
		{
			Result oResult = Result.Success;

			// Refresh the filter code data
			oResult = LoadFilterCode(false);

			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				oResult += gstFilterCodePopup.Refresh(true);
			}
			
			return oResult;
		}

		/// <summary>
		/// Saves the first added grid row as a new code of the current kind. The edits are accepted
		/// only when the save succeeds. If validation fails, nothing is saved and the result stays
		/// failed, so the grid edits are not accepted.
		/// </summary>
		public Result OnRowAdd()
		{
			Result oResult = new Result(1, ResultSeverity.Error, "The code was not saved.");

			if(FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
			{
				IWorkType oCode = (IWorkType) NewComponent("Welririx.CDR.Use.WorkType", CurrentUser.UserInfo);

				if(ValidateWorkType(oCode))
				{
					oResult = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
                FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
			{
				IOccupancyType oCode = (IOccupancyType) NewComponent("Welririx.CDR.Use.OccupancyType", CurrentUser.UserInfo);

				if(ValidateOccupancyType(oCode))
				{
					oResult = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult) NewComponent("Welririx.CDR.Use.ReviewResult", CurrentUser.UserInfo);

				if(ValidateReviewResult(oCode))
				{
					oResult = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult) NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser.UserInfo);

				if(ValidateInspectionResult(oCode))
				{
					oResult = oCode.Add();
				}
			}

			// The grid keeps its pending edits unless the save succeeded. After AcceptEdits, the
			// grid is redrawn without reloading the collection, unlike OnRowChange, which goes
			// through RefreshCodeGrid.
			if(oResult.IsSuccess)
			{
				GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
				if(gstFilterCodePopup != null)
				{
					oResult = gstFilterCodePopup.AcceptEdits();

					if(oResult.IsSuccess)
					{
						gstFilterCodePopup.Refresh(true);
					}
				}
			}
			
			return oResult;
		}

		/// <summary>
		/// Copies the pending row into a new component of the current kind through the matching
		/// Validate method and calls Update on it. The result starts as Success, unlike OnRowAdd,
		/// so when validation returns false, Update is skipped but the edits are still accepted and
		/// the grid is reloaded.
		/// </summary>
		public Result OnRowChange()
		{
			Result oResult = Result.Success;

			if(FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
			{
				IWorkType oCode = (IWorkType) NewComponent("Welririx.CDR.Use.WorkType", CurrentUser.UserInfo);

				if(ValidateWorkType(oCode))
				{
					oResult = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
				FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
			{
				IOccupancyType oCode = (IOccupancyType) NewComponent("Welririx.CDR.Use.OccupancyType", CurrentUser.UserInfo);

				if(ValidateOccupancyType(oCode))
				{
					oResult = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult) NewComponent("Welririx.CDR.Use.ReviewResult", CurrentUser.UserInfo);

				if(ValidateReviewResult(oCode))
				{
					oResult = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult) NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser.UserInfo);

				if(ValidateInspectionResult(oCode))
				{
					oResult = oCode.Update();
				}
			}

			if(oResult.IsSuccess)
			{
				GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
				if(gstFilterCodePopup != null)
				{
					oResult = gstFilterCodePopup.AcceptEdits();

					if(oResult.IsSuccess)
					{
						oResult = RefreshCodeGrid();
					}
				}
			}

			return oResult;
		}

		/// <summary>
		/// Deletes only the first deleted grid key. The code is loaded by key first, so a code that
		/// is no longer stored is not deleted. The grid is reloaded whenever the result is still a
		/// success.
		/// </summary>
		public Result OnRowDelete()
		{
			Result oResult = Result.Success;

			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null && gstFilterCodePopup.DeletedKeys.Count > 0)
			{
				if(FilterCodeGroupType == CDRFilterCodeGroupType.Worktype)
				{
					IWorkType oCode= (IWorkType) NewComponent("Welririx.CDR.Use.WorkType", CurrentUser.UserInfo);
					// The grid key is the code itself, so it is written straight into Code before
					// LoadByKey.
					oCode.Code = gstFilterCodePopup.DeletedKeys[0].ToString();
					oResult = oCode.LoadByKey();
					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oResult = oCode.Delete();
					}
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
					FilterCodeGroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
				{
					IOccupancyType oCode = (IOccupancyType) NewComponent("Welririx.CDR.Use.OccupancyType", CurrentUser.UserInfo);
					oCode.Code = gstFilterCodePopup.DeletedKeys[0].ToString();
					oResult = oCode.LoadByKey();
					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oResult = oCode.Delete();
					}
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
				{
					IReviewResult oCode = (IReviewResult) NewComponent("Welririx.CDR.Use.ReviewResult", CurrentUser.UserInfo);
					oCode.Code = gstFilterCodePopup.DeletedKeys[0].ToString();
					oResult = oCode.LoadByKey();
					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oResult = oCode.Delete();
					}
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
				{
					IInspectionResult oCode = (IInspectionResult) NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser.UserInfo);
					oCode.Code = gstFilterCodePopup.DeletedKeys[0].ToString();
					oResult = oCode.LoadByKey();
					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oResult = oCode.Delete();
					}
				}
			}

			if(oResult.IsSuccess)
			{
				oResult = RefreshCodeGrid();
			}
			
			return oResult;
		}

		/// <summary>
		/// Copies the first added row, or else the first updated row, into oCode. An added row
		/// takes precedence, and rows after the first are not read. An empty date cell leaves the
		/// date unset. The four Validate methods differ only in the component type.
		/// </summary>
		private bool ValidateWorkType(IWorkType oCode)
		{
			Result oResult = Result.Success;
			bool bValid = true;

			// Without grid state, nothing is read and validation fails.
			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				if(oCode == null)
				{
					oCode = (IWorkType)NewComponent("Welririx.CDR.Use.WorkType", CurrentUser.UserInfo);
				}

				if(gstFilterCodePopup.AddedRows.Count > 0)
				{
					// Cells are read by their grid column names, and each value is turned into a
					// string before any check.
					string sCode = gstFilterCodePopup.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDescription = gstFilterCodePopup.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gstFilterCodePopup.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gstFilterCodePopup.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					
					// A blank code is the only check on an added row. The message is attached to
					// the grid's code column.
					if (sCode.Trim() == "")
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = sCode;
						oCode.Description = sDescription;
						// A blank date cell becomes DateTime.MinValue. Any other text goes through
						// DateTime.Parse with the current culture, which throws on text it cannot
						// read.
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
				}
				else if(gstFilterCodePopup.UpdatedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					// An updated row is checked against the stored record first. The lookup both
					// confirms that the code exists and loads the stored values before the grid's
					// values replace them.
					oResult = oCode.LoadByKey();

					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{

						string sDescription = gstFilterCodePopup.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
					else
					{
						bValid = false;
						// No stored code matches the updated row, so validation fails with a
						// message on the code column.
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				// Without grid state, the caller's save or update is skipped.
				bValid = false;
			}

			return bValid;
		}

		/// <summary>
		/// Occupancy type counterpart of ValidateWorkType. It is used for both OccupancyType and
		/// FilterCodeGroupType popups.
		/// </summary>
		private bool ValidateOccupancyType(IOccupancyType oCode)
		{
			Result oResult = Result.Success;
			bool bValid = true;

			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				if(oCode == null)
				{
					oCode = (IOccupancyType)NewComponent("Welririx.CDR.Use.OccupancyType", CurrentUser.UserInfo);
				}

				if(gstFilterCodePopup.AddedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDescription = gstFilterCodePopup.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gstFilterCodePopup.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gstFilterCodePopup.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					
					if(sCode.Trim() == "")
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
				}
				else if(gstFilterCodePopup.UpdatedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					// Loaded by key so that the update only proceeds for an occupancy type that is
					// already stored.
					oResult = oCode.LoadByKey();

					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{

						string sDescription = gstFilterCodePopup.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
					else
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bValid = false;
			}

			return bValid;
		}

		/// <summary>
		/// Review result counterpart of ValidateWorkType.
		/// </summary>
		private bool ValidateReviewResult(IReviewResult oCode)
		{
			Result oResult = Result.Success;
			bool bValid = true;

			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				if(oCode == null)
				{
					oCode = (IReviewResult)NewComponent("Welririx.CDR.Use.ReviewResult", CurrentUser.UserInfo);
				}

				if(gstFilterCodePopup.AddedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDescription = gstFilterCodePopup.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gstFilterCodePopup.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gstFilterCodePopup.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					
					if(sCode.Trim() == "")
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
				}
				else if(gstFilterCodePopup.UpdatedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					// Loaded by key so that the update only proceeds for a review result that is
					// already stored.
					oResult = oCode.LoadByKey();

					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{

						string sDescription = gstFilterCodePopup.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
					else
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bValid = false;
			}

			return bValid;
		}

		/// <summary>
		/// Inspection result counterpart of ValidateWorkType.
		/// </summary>
		private bool ValidateInspectionResult(IInspectionResult oCode)
		{
			Result oResult = Result.Success;
			bool bValid = true;

			GridState gstFilterCodePopup = (GridState)GetControlValue("gFilterCodePopup");
			if(gstFilterCodePopup != null)
			{
				if(oCode == null)
				{
					oCode = (IInspectionResult)NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser.UserInfo);
				}

				if(gstFilterCodePopup.AddedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDescription = gstFilterCodePopup.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gstFilterCodePopup.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gstFilterCodePopup.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					
					if(sCode.Trim() == "")
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
				}
				else if(gstFilterCodePopup.UpdatedRows.Count > 0)
				{
					string sCode = gstFilterCodePopup.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					// Loaded by key so that the update only proceeds for an inspection result that
					// is already stored.
					oResult = oCode.LoadByKey();

					if(oResult.IsSuccess && !oResult.IsNoDataFound)
					{

						string sDescription = gstFilterCodePopup.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gstFilterCodePopup.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDescription;
						oCode.EffectiveDate = sEffectiveDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sEffectiveDate);
						oCode.ExpireDate = sExpireDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sExpireDate);
					}
					else
					{
						bValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bValid = false;
			}

			return bValid;
		}

	}
}

<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridInspectionTypes" runat="server" Bind="InspectionType" DataKey="InspectionTypeKey" AddMethod="OnCreateInspectionType" UpdateMethod="OnEditInspectionType" DeleteMethod="OnDeleteInspectionType">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="InspectionTypeKey" Visible="false" />
  <wx:GridColumn id="gcType" runat="server" Text="Inspection Type" Bind="Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
  <wx:GridColumn id="gcProcessState" runat="server" Text="Add-on Milestone" Bind="AddOnProcessState.Code" Method="ProcessStatePopup" />
  <wx:GridColumn id="gcProcessStateKey" runat="server" Text="Milestone Key" Bind="AddOnProcessState.ProcessStateKey" Visible="false" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Add-on Condition" Bind="AddOnConditionFormula.HandlerDisplayName" Method="OnInspectionConditionRule" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition Key" Bind="AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gcMaxInspFormula" runat="server" Text="Maximum Inspections" Bind="MaximumInspectionFormula.HandlerDisplayName" Method="OnMaxInspConditionPopup" />
  <wx:GridColumn id="gcMaxInspFormulaKey" runat="server" Text="Maximum Inspections Key" Bind="MaximumInspectionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gcMaxInspFee" runat="server" Text="Maximum Inspection Fee" Bind="MaximumInspectionFee.FeeDescription" Method="OnMaxInspFeePopup" />
  <wx:GridColumn id="gcFeeCode" runat="server" Text="Maximum Inspection Fee Code" Bind="MaximumInspectionFee.FeeCode" Visible="false" />
  <wx:GridColumn id="gcFeeTypeKey" runat="server" Text="Maximum Inspection Fee Key" Bind="MaximumInspectionFee.FeeTypeKey" Visible="false" />
  <wx:GridColumn id="gcReInspectionFee" runat="server" Text="Re-inspection Fee" Bind="ReInspectionFee.FeeDescription" Method="ReInspectionFeePopup" />
  <wx:GridColumn id="gcReInspectionFeeCode" runat="server" Text="Re-inspection Fee Code" Bind="ReInspectionFee.FeeCode" Visible="false" />
  <wx:GridColumn id="gcReInspectionFeeKey" runat="server" Text="Re-inspection Fee Key" Bind="ReInspectionFee.FeeTypeKey" Visible="false" />
  <wx:GridColumn id="gcReInspectionFeeFormula" runat="server" Text="Re-inspection Fee Formula" Bind="ReInspectionFeeFormula.HandlerDisplayName" Method="OnReInspectionFeeFormulaPopup" />
  <wx:GridColumn id="gcReInspectionFeeFormulaKey" runat="server" Text="Re-inspection Fee Formula Key" Bind="ReInspectionFeeFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gcAssignGroupFormula" runat="server" Text="Assignment Group" Bind="AssignmentGroupFormula.HandlerDisplayName" Method="OnAssignmentGroupFormulaPopup" />
  <wx:GridColumn id="gcAssignGroupFormulaKey" runat="server" Text="Assignment Group Key" Bind="AssignmentGroupFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gcScheduleConditionFormula" runat="server" Text="Schedule Condition" Bind="ScheduleConditionFormula.HandlerDisplayName" Method="OnScheduleConditionFormulaPopup" />
  <wx:GridColumn id="gcScheduleConditionFormulaKey" runat="server" Text="Schedule Condition Key" Bind="ScheduleConditionFormula.HandlerKey" Visible="false" />
</wx:Grid>

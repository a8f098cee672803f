<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridInspectionSchedules" runat="server" Bind="InspectionSchedules" DataKey="PeriodicInspectionScheduleSetupKey" SelectMethod="OnEditInspectionSchedule">
  <wx:GridColumn id="gcInspectionType" runat="server" Text="Inspection Type" Bind="InspectionType.Code" />
  <wx:GridColumn id="gcProcessState" runat="server" Text="Milestone" Bind="AddOnProcessState.Code" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Condition" Bind="AddOnConditionFormula.HandlerDisplayName" />
</wx:Grid>
<wx:NavigationBar id="nbInspectionSchedules" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnCreateInspectionSchedule" />
</wx:NavigationBar>

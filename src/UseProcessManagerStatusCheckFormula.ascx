<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblFormula" runat="server" Text="The check formula decides whether the application may leave the milestone." />

<%@ WebService Language="C#" Class="CalendarWebService" %>

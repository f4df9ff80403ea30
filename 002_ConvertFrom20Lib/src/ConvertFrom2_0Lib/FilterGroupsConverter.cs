/*
 * Migrates old filter group files. Each ".fgroup" file under Config\FilterGroups is loaded by a
 * protobuf service built with ProtobufOldModel.Model and copied into the new FilterGroup model by
 * ConvertFilterGroup. It is then saved with protobuf into the new model's relative directory,
 * under the name returned by GetFileName.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Common;
using ConvertFrom2_0Lib.Old;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Model;

#endregion

namespace ConvertFrom2_0Lib
{
    public class FilterGroupsConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertFilterGroups()
        {
            RefactoredObjectConverter.ConvertAll<Old.FilterGroup>(Environment.CurrentDirectory + "\\Config\\FilterGroups",
                ".fgroup", oldGroup =>
                {
                    var newGroup = ConvertFilterGroup(oldGroup);
                    // Reading uses the service built on ProtobufOldModel.Model, while writing uses
                    // a SaveLoadObjectProto created with no model argument.
                    new SaveLoadObjectProto().SaveObject(Environment.CurrentDirectory +
                                                         PathsProvider.GetRelativeDir<ZenreVex.Model.FilterGroup>() +
                                                         "\\" + newGroup.GetFileName(), newGroup);
                }, false, new SaveLoadObjectProto(ProtobufOldModel.Model));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ZenreVex.Model.FilterGroup ConvertFilterGroup(Old.FilterGroup oldGroup)
        {
            // Eight properties are copied one to one and no value is changed, so Id and FilterId
            // carry over exactly.
            var filterGroup = new ZenreVex.Model.FilterGroup
            {
                Abbreviation = oldGroup.Abbreviation,
                Color = oldGroup.Color,
                Description = oldGroup.Description,
                FilterId = oldGroup.FilterId,
                Id = oldGroup.Id,
                IsBase = oldGroup.IsBase,
                IsWeak = oldGroup.IsWeak,
                Name = oldGroup.Name
            };
            return filterGroup;
        }
    }
}

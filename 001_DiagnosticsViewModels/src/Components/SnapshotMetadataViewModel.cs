/*
 * Exposes the CreatedWith string and CreationTime of a SnapshotMetadata as read-only properties,
 * set once in the constructor after a null check.
 */
using Diagnostics.Model;
using static Diagnostics.Model.SystemDiagnosticsSnapshot;
using Diagnostics.Shared.Validation;
using System;

namespace Diagnostics.ViewModels.Components
{
    public sealed class SnapshotMetadataViewModel : ValidatableViewModel
    {
        public SnapshotMetadataViewModel(SnapshotMetadata snapshotMetadata)
        {
            if (snapshotMetadata == null)
            {
                throw new ArgumentNullException("snapshotMetadata");
            }

            CreatedWith = snapshotMetadata.CreatedWith;
            CreationTime = snapshotMetadata.CreationTime;
        }

        public string CreatedWith { get; }

        public DateTime CreationTime { get; }

        /// <summary>
        /// Both registered fields are get-only, so their values cannot change after construction
        /// and no ChangeAndNotify call exists here.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField("CreatedWith");
            AddValidatedField("CreationTime");
        }
    }
}

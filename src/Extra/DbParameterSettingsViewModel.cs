/*
 * Wraps one database parameter setting for editing. Each reactive property is created from the
 * setting's current value and given a setter that writes into the setting. The sample value is the
 * only edited value kept on the view model rather than in Model. The name is validated against the
 * names of the view models returned by a supplied callback.
 */
using Codeer.LowCode.Blazor.Designer.ReactiveProperty;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Extra
{
	internal class DbParameterSettingsViewModel
	{
		/// <summary>
		/// The callback is invoked on each validation, so parameters added or removed later are
		/// seen.
		/// </summary>
		private readonly Func<IEnumerable<DbParameterSettingsViewModel>> _getAllParameters;

		public DbParameterSetting Model { get; }
		public ReactiveProperty<string> Name { get; }
		public ReactiveProperty<string> DbType { get; }
		public ReactiveProperty<bool> IsParameter { get; }
		public ReactiveProperty<DbParameterDirection> DbParameterDirection { get; }
		/// <summary>
		/// Backing store for SampleValue and is never written into Model.
		/// </summary>
		public string SampleValueCore { get; set; } = string.Empty;
		public ReactiveProperty<string> SampleValue { get; }
		public bool IsEnabled { get; set; } = true;

		public DbParameterSettingsViewModel(DbParameterSetting dbParameterSetting, Func<IEnumerable<DbParameterSettingsViewModel>> getAllParameters)
		{
			_getAllParameters = getAllParameters;
			Model = dbParameterSetting;

			Name = ReactivePropertyHelper.Create(dbParameterSetting.Name, value => dbParameterSetting.Name = value)
				.SetValidateNotifyError(ValidateName);

			DbType = ReactivePropertyHelper.Create(dbParameterSetting.DbType, value => dbParameterSetting.DbType = value);

			IsParameter = ReactivePropertyHelper.Create(dbParameterSetting.IsParameter, value => dbParameterSetting.IsParameter = value);

			DbParameterDirection = ReactivePropertyHelper.Create(dbParameterSetting.DbParameterDirection, value => dbParameterSetting.DbParameterDirection = value);

			// Constructor code runs before any object initializer, so this always starts empty.
			// Later edits reach SampleValueCore through the setter.
			SampleValue = ReactivePropertyHelper.Create(SampleValueCore, value => SampleValueCore = value);

		}

		private string ValidateName(string? newValue)
		{
			// A null result from the callback becomes an empty array, so the name is then checked
			// with no other names to compare against.
			return DbParameterNameValidator.ValidateName(newValue, () =>
				_getAllParameters.Invoke()?.Select(_ => _.Name.Value)
				?? Array.Empty<string>()
			);

		}
	}
}

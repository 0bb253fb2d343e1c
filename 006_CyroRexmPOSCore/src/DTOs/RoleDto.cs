using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs{public class RoleDto:VersionableObjectDto{[Key]public string Name{get;set;}public string Label{get;set;}public string Description{get;set;}public List<string>Rights{get;set;}public List<string>EnvNames{get;set;}public Role ToModel(){var rights=Rights?.ToList();var envNames=EnvNames?.ToList();var role=new Role();role.BeginInit();role.Name=Name;role.Label=Label;role.Description=Description;role.Rights=rights;role.EnvNames=envNames;role.SetVersionFrom(this);role.EndInit();return role;}public static RoleDto Create(Role role){if(role==null){throw new System.ArgumentNullException(nameof(role));}var rights=role.Rights?.ToList();var envNames=role.EnvNames?.ToList();var dto=new RoleDto{Name=role.Name,Label=role.Label,Description=role.Description,Rights=rights,EnvNames=envNames,};dto.SetVersionFrom(role);return dto;}}}

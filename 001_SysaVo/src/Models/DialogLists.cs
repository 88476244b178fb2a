/*
 * Builds the fixed option lists that the app shows for the user to pick from. Each entry carries
 * an Id, a label, an optional icon and an observable Selected flag. Every static factory builds a
 * new List on each call, so a caller can mark entries or add to its list without affecting any
 * other caller. Some factories vary their entries by a flag, a profile value or a session value
 * read at call time. Ids name the choice and are not positions: several lists skip numbers or list
 * them out of order. Two lookup methods turn profile and warning Ids back into the same labels the
 * lists use.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Services;

namespace SysaVo.Models
{
    public partial class DialogLists : ObservableObject
    {
        /// <summary>
        /// Set by meaning rather than by index, so callers must match on Id: some lists below have
        /// gaps, and some put higher Ids before lower ones.
        /// </summary>
        public int Id { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// None of the factories here sets Sender or IsSelection, so every entry they build keeps
        /// null and false for these two.
        /// </summary>
        public DialogListParam Sender { get; set; }
        public bool IsSelection { get; set; }

        /// <summary>
        /// The toolkit's source generator turns this field into a Selected property that raises
        /// change notifications. It is the only member of the class that notifies, so changing one
        /// of the plain properties above does not update a bound view.
        /// </summary>
        [ObservableProperty]
        private bool selected;

        /// <summary>
        /// Two fixed entries, Ids 0 and 1, in that order.
        /// </summary>
        public static List<DialogLists> OpenRealStateSignList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Emplacado",
                    Icon = "dialog_placas.png",
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Abrir detalhes do imóvel",
                    Icon = "dialog_imoveis.png"
                }
            };
        }
        /// <summary>
        /// Id 1 is present only when showLandlords is true. With the flag the Ids are 0, 1, 2, 3,
        /// 4; without it they are 0, 2, 3, 4, so the entry at index 1 has a different meaning in
        /// the two cases.
        /// </summary>
        public static List<DialogLists> PropertyOptionsList(bool showLandlords)
        {
            List<DialogLists> list = new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Captadores",
                    Icon = "dialog_opcao_captadores.png"
                },
            };
            if (showLandlords)
            {
                list.Add(new DialogLists
                {
                    Id = 1,
                    Text = "Proprietários",
                    Icon = "dialog_opcao_proprietario.png"
                });
            }

            list.Add(new DialogLists
            {
                Id = 2,
                Text = "Chaves",
                Icon = "dialog_opcao_keys.png"
            });

            list.Add(new DialogLists
            {
                Id = 3,
                Text = "Follow up",
                Icon = "dialog_opcao_followup.png"
            });

            list.Add(new DialogLists
            {
                Id = 4,
                Text = "Histórico",
                Icon = "dialog_opcao_historico.png"
            });
            return list;
        }

        /// <summary>
        /// Chooses report entries by profile. Inquilino gets only the Id 2 entry, Fiador gets an
        /// empty list, and all other profiles go through the session check below. The Ids in the
        /// result are not always in ascending order.
        /// </summary>
        public static List<DialogLists> MyPropertiesReportsList(ProfilesEnum profilesEnum)
        {
            if (profilesEnum == ProfilesEnum.Inquilino)
            {
                return new List<DialogLists>()
                {
                    new DialogLists
                    {
                        Id = 2,
                        Text = "Informe de Rendimentos",
                        Icon = "ir.png",
                    },
                };
            }
            else
            {
                if (profilesEnum == ProfilesEnum.Fiador)
                {
                    return new List<DialogLists>();
                }
                else
                {
                    // The session value is read on every call, so the Id 1 entry follows the
                    // session state at the moment the list is built.
                    var extractAvailable = SessionService.GetStringSession("ExtractAvailable");
                    // Convert.ToBoolean accepts "True" or "False" in any letter case and gives
                    // false for null. Any other text throws a FormatException.
                    bool available = Convert.ToBoolean(extractAvailable);

                    // Starts empty so that a profile matched by neither branch below still gets a
                    // list, which then holds at most the Id 1 entry.
                    List<DialogLists> list = new List<DialogLists>();
                    // Both owner profiles get Ids 0 and 2. With the session flag set, Id 1 is
                    // appended after them, giving the order 0, 2, 1.
                    if (profilesEnum == ProfilesEnum.ProprietarioAnuncios || profilesEnum == ProfilesEnum.ProprietarioContratos)
                    {
                        list = new List<DialogLists>()
                        {
                            new DialogLists
                            {
                                Id = 0,
                                Text = "Prestação de contas",
                                Icon = "report.png",
                            },
                            new DialogLists
                            {
                                Id = 2,
                                Text = "Informe de Rendimentos",
                                Icon = "ir.png",
                            },
                        };
                    }

                    // A separate if rather than an else: the profile tests exclude each other, so
                    // at most one of the two blocks replaces the list. Beneficiario gets Id 0
                    // alone, or 0 then 1 when the flag is set.
                    if (profilesEnum == ProfilesEnum.Beneficiario)
                    {
                        list = new List<DialogLists>()
                        {
                            new DialogLists
                            {
                                Id = 0,
                                Text = "Prestação de contas",
                                Icon = "report.png",
                            },
                        };
                    }

                    // Appended last for every profile that reaches this point, so the position of
                    // this entry depends on how many entries the profile already has.
                    if (available)
                    {
                        list.Add(new DialogLists
                        {
                            Id = 1,
                            Text = "Extrato C/C",
                            Icon = "dialog_captacao.png",
                        });
                    }

                    return list;
                }
            }
        }

        /// <summary>
        /// The two owner profiles and Beneficiario share the same two entries, Ids 0 and 1. Every
        /// other profile value falls to default and gets an empty list.
        /// </summary>
        public static List<DialogLists> InstallmentReportsList(ProfilesEnum profilesEnum)
        {
            switch (profilesEnum)
            {
                case ProfilesEnum.ProprietarioAnuncios:
                case ProfilesEnum.ProprietarioContratos:
                case ProfilesEnum.Beneficiario:
                    return new List<DialogLists>()
                    {
                        new DialogLists
                        {
                            Id = 0,
                            Text = "Extrato",
                            Icon = "report.png",
                        },
                        new DialogLists
                        {
                            Id = 1,
                            Text = "Nota Fiscal",
                            Icon = "nfe.png",
                        },
                    };
                default:
                    return new List<DialogLists>();
            }
        }

        /// <summary>
        /// Three fixed entries with Ids 0 to 2, each with an empty Icon.
        /// </summary>
        public static List<DialogLists> AttachmentList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Câmera",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Galeria",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "Documentos",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Ids 0 and 1 are always present. Id 2 is appended only when serviceClosed is false, so a
        /// closed service yields two entries and an open one yields three.
        /// </summary>
        public static List<DialogLists> CustomerServiceDetailsList(bool serviceClosed)
        {
            var list = new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Corretores",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Dados da ordem",
                    Icon = ""
                }
            };

            if (!serviceClosed)
            {
                list.Add(new DialogLists
                {
                    Id = 2,
                    Text = "Finalizar ordem",
                    Icon = ""
                });
            }
            return list;
        }

        /// <summary>
        /// Two fixed entries, Ids 0 and 1, each with an empty Icon.
        /// </summary>
        public static List<DialogLists> BankSlipPixList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Boleto",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "PIX Copia e Cola",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Two fixed entries, Ids 0 and 1; the caller tells them apart by Id.
        /// </summary>
        public static List<DialogLists> CustomerServiceSchedule()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Criar novo atendimento",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Criar novo compromisso",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Four entries with Ids 0 to 3. The Id 1 label is read from AppShell.OccurrencesText on
        /// each call, so a later change to that value shows in lists built afterwards but not in
        /// lists already built.
        /// </summary>
        public static List<DialogLists> MyPropertiesSalesItem()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Detalhes",
                    Icon = "expander_details_contract.png"
                },
                new DialogLists
                {
                    Id = 1,
                    Text = AppShell.OccurrencesText,
                    Icon = "expander_oc.png"
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "Documentos",
                    Icon = "expander_documents.png"
                },
                new DialogLists
                {
                    Id = 3,
                    Text = "Ações",
                    Icon = "expander_actions.png"
                }
            };
        }

        /// <summary>
        /// Icon is never set here, so both entries keep a null Icon, unlike most other lists, which
        /// set it explicitly.
        /// </summary>
        public static List<DialogLists> LeadsDetailsActions()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Corretores",
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Dados do cliente",
                }
            };
        }

        /// <summary>
        /// Id 1 is listed first and Id 0 second, so the first entry shown is not Id 0; callers must
        /// match on Id, not on index.
        /// </summary>
        public static List<DialogLists> GalleryDownloadList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 1,
                    Text = "Todas as fotos",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 0,
                    Text = "Apenas esta",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Profile entries in display order, with Ids 6, 1, 2, 4, 3. GetProfileNameById maps the
        /// same Ids to the same labels, so a change to a label or Id here must also be made there.
        /// </summary>
        public static List<DialogLists> MyPropertiesList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 6,
                    Text = "Sou proprietário - anúncios",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Sou proprietário - contratos",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "Sou inquilino",
                    Icon = ""

                },
                new DialogLists
                {
                    Id = 4,
                    Text = "Sou fiador",
                    Icon = ""

                },
                new DialogLists
                {
                    Id = 3,
                    Text = "Sou beneficiário",
                    Icon = ""

                }
            };
        }

        /// <summary>
        /// Reverse lookup for the MyPropertiesList Ids. Any Id outside 1, 2, 3, 4 and 6, for
        /// example 0 or 5, returns an empty string.
        /// </summary>
        public static string GetProfileNameById(int id)
        {
            return id switch
            {
                6 => "Sou proprietário - anúncios",
                1 => "Sou proprietário - contratos",
                2 => "Sou inquilino",
                4 => "Sou fiador",
                3 => "Sou beneficiário",
                _ => "",
            };
        }

        /// <summary>
        /// Six entries with consecutive Ids 0 to 5, in ascending order.
        /// </summary>
        public static List<DialogLists> CaptationList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 0,
                    Text = "Tanto faz",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 1,
                    Text = "Em análise",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "Em andamento",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 3,
                    Text = "Recusado",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 4,
                    Text = "Publicado",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 5,
                    Text = "Cancelado",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Five entries with Ids 1 to 5; there is no Id 0 in this list.
        /// </summary>
        public static List<DialogLists> PropertiesOrderList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 1,
                    Text = "Menor valor",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "Maior valor",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 3,
                    Text = "Mais recente",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 4,
                    Text = "Exclusivo e mais recentes",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 5,
                    Text = "Edifício/Condomínio",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Id 1 comes before Id 0, so the first entry shown carries Id 1.
        /// </summary>
        public static List<DialogLists> CustomerServiceFilterList()
        {
            return new List<DialogLists>()
            {
                new DialogLists
                {
                    Id = 1,
                    Text = "Abertas",
                    Icon = ""
                },
                new DialogLists
                {
                    Id = 0,
                    Text = "Fechadas",
                    Icon = ""
                }
            };
        }

        /// <summary>
        /// Each Id equals the number of hours its label names. For example, Id 24 is the one-day
        /// entry and Id 48 is the two-day entry.
        /// </summary>
        public static List<DialogLists> ScheduleWarningsList()
        {
            return new()
            {
                new DialogLists
                {
                    Id = 1,
                    Text = "1 hora antes",
                },
                new DialogLists
                {
                    Id = 2,
                    Text = "2 horas antes",
                },
                new DialogLists
                {
                    Id = 4,
                    Text = "4 horas antes",
                },
                new DialogLists
                {
                    Id = 8,
                    Text = "8 horas antes",
                },
                new DialogLists
                {
                    Id = 24,
                    Text = "1 dia antes",
                },
                new DialogLists
                {
                    Id = 48,
                    Text = "2 dias antes",
                }
            };
        }

        /// <summary>
        /// Mirrors ScheduleWarningsList, so the two methods must be changed together. An Id not in
        /// that list, such as 3 or 12, returns an empty string.
        /// </summary>
        public static string GetScheduleWarningById(int id)
        {
            return id switch
            {
                1 => "1 hora antes",
                2 => "2 horas antes",
                4 => "4 horas antes",
                8 => "8 horas antes",
                24 => "1 dia antes",
                48 => "2 dias antes",
                _ => "",
            };
        }
    }
}
